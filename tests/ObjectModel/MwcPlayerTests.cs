/*
 * Checks how control-type players are chosen and how an action reaches AAAutomation.
 * CreateControlTypeObject maps a control-type name to a player class, with some names sharing a
 * class and an unmapped name giving null; Create then sets the automation object and the action.
 * With no object to act on, the engine answers with text saying so, while a player whose type has
 * no actions answers that the command is not available.
 */
using System;
using Automation.CBTExecution.AccessibilityObject;
using TA.Primer.MWC;
using Xunit;

namespace TA.Player.Tests.ObjectModel
{
    public class MwcPlayerTests
    {
        private static MWCAAPlayer Create(string controlType, string action)
        {
            // The factory is reached through a TabActionPlayer instance; Create assumes a name the
            // factory maps, since the assignments below need a player.
            MWCAAPlayer player = new TabActions.TabActionPlayer().CreateControlTypeObject(controlType);
            player.MwcObject = new AAAutomation();
            player.Action = action;
            return player;
        }

        [Theory]
        [InlineData("CheckBox", typeof(CheckBoxAutomation.CheckBoxActionPlayer))]
        [InlineData("ListBox", typeof(TabActions.TabActionPlayer))]
        [InlineData("Browser", typeof(ComboBox))]
        [InlineData("EditBox", typeof(TextBox))]
        [InlineData("Menu", null)]
        public void FactoryPicksThePlayerOfTheControlType(string controlType, Type expected)
        {
            MWCAAPlayer player = new TabActions.TabActionPlayer().CreateControlTypeObject(controlType);
            // Browser maps to ComboBox, EditBox to TextBox and ListBox to TabActionPlayer; Menu is
            // not mapped and gives null.
            Assert.Equal(expected, player == null ? null : player.GetType());
        }

        [Fact]
        public void ActionReachesTheAutomationEngineWhichFindsNoObject()
        {
            MWCAAPlayer player = Create("ListBox", "SelectByText");
            player.SetTextValue = "Second";

            string result = player.PlayAction(true);

            Assert.Contains("no object to act on", result);
        }

        [Fact]
        public void WhitelistTurnsAwayUnlistedActionsOnlyWhenPerforming()
        {
            MenuActions.MenuActionPlayer player = new MenuActions.MenuActionPlayer();
            player.MwcObject = new AAAutomation();
            player.Action = "GetItemList";

            // With true, GetItemList is outside the whitelist and returns empty; with false it
            // reaches the engine, and GetReturnValue stays null either way.
            Assert.Equal(string.Empty, player.PlayAction(true));
            Assert.Contains("no object to act on", player.PlayAction(false));
            Assert.Null(player.GetReturnValue);
        }

        [Fact]
        public void PlayerWithoutActionsAnswersCommandNotAvailable()
        {
            MWCAAPlayer player = Create("TreeView", "Expand");

            // The message quotes the action and the control type, formatted into the same resource
            // string used for commands not in the current product.
            Assert.Equal(string.Format(Properties.GlobalResources.CmdNotAvailableInCurrProduct, "Expand", "TreeView"), player.PlayAction(true));
        }
    }
}
