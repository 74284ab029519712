namespace Tutorial.Enums
{
    /// <summary>
    /// The tutorial scenarios; None while no scenario runs.
    /// </summary>
    public enum TypeTutorialScenario
    {
        None,
        MergeHero
    }
}
