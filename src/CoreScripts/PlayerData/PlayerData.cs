using System.IO;
using System.Text.Json;
using CoreScripts.PlayerData.SaveModels.PlayerDatas;
using UnityEngine;

namespace CoreScripts.PlayerData
{
    /// <summary>
    /// The player's progress, kept in one file in Application.persistentDataPath and written on every
    /// change.
    /// </summary>
    public static class PlayerData
    {
        private static SavesOfPlayer saves;

        public static DataResources DataResources => saves.DataResources;

        public static DataBattle DataBattle => saves.DataBattle;

        private static string PathOfSaves => Path.Combine(Application.persistentDataPath, "saves.json");

        public static void LoadSaves()
        {
            saves = File.Exists(PathOfSaves) ? JsonSerializer.Deserialize<SavesOfPlayer>(File.ReadAllText(PathOfSaves)) : null;
        }

        /// <summary>
        /// Starts a new game when LoadSaves found none.
        /// </summary>
        public static void Init()
        {
            saves ??= new SavesOfPlayer();
        }

        public static void Save()
        {
            File.WriteAllText(PathOfSaves, JsonSerializer.Serialize(saves));
        }

        public static void ClearAllSaves()
        {
            File.Delete(PathOfSaves);
        }

        public static void Destroy()
        {
            saves = null;
        }

        /// <summary>
        /// What the save file holds.
        /// </summary>
        private class SavesOfPlayer
        {
            public DataResources DataResources { get; set; } = new DataResources();

            public DataBattle DataBattle { get; set; } = new DataBattle();
        }
    }
}
