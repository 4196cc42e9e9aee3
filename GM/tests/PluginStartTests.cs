/*
 * Checks the plug-in's entry points. Initialize without a licence shows the expired-licence box
 * and registers nothing. The GroupManager:Panel command opens the palette filled from the sample
 * drawing, and TTest reports how many groups it read.
 */
namespace GM.Tests
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class PluginStartTests
    {
        [Fact]
        public void LoadingThePluginIsRefusedWithoutALicence()
        {
            Cad.Open();
            // Recorded before Initialize, so the refusal can be shown to leave both the mediator's
            // registrations and the palette as they were.
            int mediables = GM_Mediator._mediables.Count;
            bool paletteShown = Cad.Palette != null && Cad.Palette.Visible;

            var shown = Cad.ClosingModalBoxes(() => new GM_Module().Initialize());

            Assert.Contains(GMText.Get("IDS_GMLicenseExpired"), shown);
            Assert.Equal(mediables, GM_Mediator._mediables.Count);
            Assert.Equal(paletteShown, Cad.Palette != null && Cad.Palette.Visible);
        }

        [Fact]
        public void PanelCommandOpensThePaletteWithTheDrawingsGroups()
        {
            Cad.Open();

            Cad.Run("GroupManager:Panel");

            Assert.True(Cad.Palette.Visible);
            // Rows come sorted by name, with Description and Selectable taken from the sample,
            // where Windows is the only unselectable group.
            Assert.Equal(new[] { "Doors", "Furniture", "Lamps", "Windows" }, Cad.Rows());
            Assert.Equal(new[] { "Front and back doors", "Table", "Nothing yet", "East wall" }, Cad.Rows("Description"));
            Assert.Equal(new[] { "True", "True", "True", "False" }, Cad.Rows("Selectable"));
            Assert.False(Cad.Grid.Columns["ID"].Visible);
            Assert.Equal("Description", Cad.Grid.Columns["Description"].HeaderText);
            Assert.Equal("Filter:", Cad.Find<Label>("Filter_label").Text);
            Assert.Equal("Groups: 4", Cad.Find<TextBox>("_GroupCount_txt").Text);
            Assert.Equal("Groups", Cad.Palette.Controls.OfType<TabControl>().Single().TabPages[0].Text);
        }

        [Fact]
        public void TTestPrintsHowManyGroupsWereRead()
        {
            Cad.Open();

            string output = Cad.Run("TTest");

            // The count must be the sample's four groups, and a line starting "W czasie" must also
            // be printed.
            Assert.Contains("Odczytano: 4 elementów", output);
            Assert.Contains("W czasie: ", output);
        }
    }
}
