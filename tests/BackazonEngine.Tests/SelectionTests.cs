namespace BackazonEngine.Tests
{
    using System.IO;
    using JobSelections;
    using Xunit;

    public class SelectionTests
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "sel");

        private static string P(params string[] parts)
        {
            return Path.Combine(Root, Path.Combine(parts));
        }

        [Fact]
        public void IncludedFolderPassesItsStateDownExceptUnderAnExcludedSubfolder()
        {
            var selections = new SelectionDataSet();
            selections.UpdateSelection("C", P("docs"), false, true);
            selections.UpdateSelection("C", P("docs", "old"), false, false);
            selections.UpdateSelection("C", P("it's"), false, true);

            Assert.Equal(SelectionDataSet.SelectionMatch.Allowed, selections.CheckSelection("C", P("docs", "a.txt")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Allowed, selections.CheckSelection("C", P("docs", "new", "b.txt")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Missing, selections.CheckSelection("C", P("docs", "old", "c.txt")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Ancestor, selections.CheckSelection("C", P("docs")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Missing, selections.CheckSelection("C", P("other.txt")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Missing, selections.CheckSelection("D", P("docs", "a.txt")));
            Assert.Equal(SelectionDataSet.SelectionMatch.Allowed, selections.CheckSelection("C", P("it's", "d.txt")));
        }

        [Fact]
        public void UpdateSelectionAddsChangesAndRemovesWhatGetSelectionStateReports()
        {
            var selections = new SelectionDataSet();
            bool missing;
            SelectionDataSet.SelectionState state;

            selections.UpdateSelection("C", P("docs"), false, false);
            selections.GetSelectionState("C", P("docs") + Path.DirectorySeparatorChar, out missing, out state);
            Assert.False(missing);
            Assert.Equal(SelectionDataSet.SelectionState.Deselected, state);

            selections.UpdateSelection("C", P("docs"), false, true);
            selections.GetSelectionState("C", P("docs"), out missing, out state);
            Assert.Equal(SelectionDataSet.SelectionState.Selected, state);
            Assert.Equal(1, selections.Selections.Count);

            selections.UpdateSelection("C", P("docs"), true, true);
            selections.GetSelectionState("C", P("docs"), out missing, out state);
            Assert.True(missing);
            Assert.Equal(SelectionDataSet.SelectionState.Unknown, state);
        }
    }
}
