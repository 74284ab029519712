// Stand-in for the maker's own libraries: Dordevel.IDChecker, the token store, which holds no tokens
// and gives null for every type; and DordevelTestSuite, the debug button panel, which keeps its
// buttons in order for the host to press.
using System;
using System.Collections.Generic;

namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        Amplitude
    }

    /// <summary>
    /// Holds no tokens.
    /// </summary>
    public static class DordevelIDChecker
    {
        public static string GetTokenByType(TokenType type) => null;
    }
}

namespace Dordevel
{
    /// <summary>
    /// The debug buttons, by label, in the order they were added.
    /// </summary>
    public class DordevelTestSuite
    {
        public static DordevelTestSuite Instance { get; } = new DordevelTestSuite();

        public List<(string label, Action action)> GetButtons { get; } = new List<(string, Action)>();

        public void ClearButtons() => GetButtons.Clear();

        public void AddButton(string label, Action action) => GetButtons.Add((label, action));
    }
}
