namespace Game.Enums
{
    /// <summary>
    /// What a unit or its save data is.
    /// </summary>
    public enum TypeGameUnit
    {
        Hero,
        Enemy,
        Box
    }
}
