/*
 * Drives the speed-keys page, its values page and the shortcuts page of the running app through
 * views found by name, then checks the key table, the shortcut store and their files. Each test
 * starts the app with RunApp and does its view work inside OnLoop, because the views live on the
 * app's main loop, while WaitFor polls from the test thread. Answer clicks something that raises a
 * modal alert, answers it with the first button and returns the alert's texts. The shortcut
 * helpers run in the order add and create, wait for Save, type the keystroke, then save. Before a
 * second run, a test nulls SpeedKeys.lr_Params or AppSettings.DataStore so the next start reads
 * the saved file, and most tests delete the file and store afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreGraphics;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // 003's speed-keys, key-values and shortcuts pages, driven through the stand-in in the app
    // the shell tests run (LrSuperKeysShellTests.RunApp).
    [Collection("Console")]
    public class PagesTests
    {

        /// <summary>
        /// The container the menu swaps pages into; the shown page is its first subview.
        /// </summary>
        static NSView PageView => Get<NSView>(Globals.mainUI, "PageView");

        /// <summary>
        /// Selects a page by sending a left mouse-up at (1,1) to the menu stack's entry at the
        /// given index; Shortcuts uses index 1.
        /// </summary>
        static void ShowPage(int button) =>
            Get<NSStackView>(Globals.mainUI, "MenuStackView").ArrangedSubviews[button]
                .MouseUp(NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1));

        // The value box of a key's step on the values page.
        static SKTextView Box(string param, string field) =>
            ((NSStackView)Get<NSScrollView>(MainUI.speedKeysValuesUI.View, "_SKScrollView").DocumentView).ArrangedSubviews
                .First(row => row.Identifier == param).Subviews.OfType<SKTextView>().First(b => b.Identifier == field);

        /// <summary>
        /// The Exposure key's small step as the engine's key table holds it now, looked up fresh on
        /// each read.
        /// </summary>
        static decimal Exposure => LrCommands.SuperKeys.Find(k => k.Param == "Exposure").DeltaChange;

        // Clicks on the loop, answers the alert the click brings up with its first button, and
        // returns the alert's texts once the click's work is done.
        static string[] Answer(System.Action click)
        {
            var app = NSApplication.SharedApplication;
            // The click is queued rather than run here, because the alert it raises holds the loop
            // until it is answered; this thread waits for the alert to appear.
            app.BeginInvokeOnMainThread(click);
            WaitFor(() => app.ModalWindow != null);
            string[] texts = null;
            // The texts are read and the first button is clicked on the loop while the alert is
            // up.
            OnLoop(() =>
            {
                var views = app.ModalWindow.ContentView.Subviews;
                texts = views.OfType<NSTextField>().Select(t => t.StringValue).ToArray();
                views.OfType<NSButton>().First().PerformClick(null);
            });
            // After the alert closes, the empty OnLoop lets the rest of the click's handler run,
            // so callers see its effects once this returns.
            WaitFor(() => app.ModalWindow == null);
            OnLoop(() => { });
            return texts;
        }

        [Fact]
        public void SpeedKeysPageEditShowsTheValuesPageAndBackReturns()
        {
            // The whole test runs in one OnLoop because every step touches views.
            LrSuperKeysShellTests.RunApp(() => OnLoop(() =>
            {
                var speedKeys = MainUI.speedKeysUI.View;
                var values = MainUI.speedKeysValuesUI.View;
                var panel = (NSStackView)Get<NSScrollView>(speedKeys, "SKScrollView").DocumentView;
                // The first row of the speed-keys panel is the reveal-panels checkbox.
                Assert.Equal("Reveal Panels When Other Key Pressed", ((NSButton)panel.ArrangedSubviews[0]).Title);

                Get<NSButton>(speedKeys, "btnEditChangeValues").PerformClick(null);
                // Edit puts the values page into PageView and hides the speed-keys page; the
                // values list has one row per key in the table.
                Assert.Same(values, PageView.Subviews[0]);
                Assert.True(speedKeys.Hidden);
                Assert.False(values.Hidden);
                Assert.Equal(LrCommands.SuperKeys.Count, ((NSStackView)Get<NSScrollView>(values, "_SKScrollView").DocumentView).ArrangedSubviews.Length);

                // Back reverses the swap and the hidden states.
                Get<NSButton>(values, "_btnBackToSpeedKeys").PerformClick(null);
                Assert.Same(speedKeys, PageView.Subviews[0]);
                Assert.False(speedKeys.Hidden);
                Assert.True(values.Hidden);
            }));
        }

        [Fact]
        public void AcceptedValueUpdatesTheKeyIsSavedAndSurvivesARestart()
        {
            LrSuperKeysShellTests.RunApp(() => OnLoop(() =>
            {
                Get<NSButton>(MainUI.speedKeysUI.View, "btnEditChangeValues").PerformClick(null);
                var box = Box("Exposure", "DeltaChange");
                // PerformClick on the field sends its action, which accepts the text: the new step
                // reaches the key table and the key file at once.
                box.TextField.StringValue = "0.4";
                box.TextField.PerformClick(null);
                Assert.Equal(0.4m, Exposure);
                Assert.Contains("<DeltaChange>0.4</DeltaChange>", File.ReadAllText(Globals.SuperKeysXMLFile));
            }));
            SpeedKeys.lr_Params = null; // as in a new process, the table comes from its file
            LrSuperKeysShellTests.RunApp(() => OnLoop(() =>
            {
                Get<NSButton>(MainUI.speedKeysUI.View, "btnEditChangeValues").PerformClick(null);
                // After the restart, 0.4 must come back both in the box and in the table.
                Assert.Equal("0.4", Box("Exposure", "DeltaChange").TextField.StringValue);
                Assert.Equal(0.4m, Exposure);
            }));
            // Puts the default key table back so later tests start from it.
            LrSuperKeysApp.sharedMenuBarManager.ResetSpeedKeySettings();
        }

        [Fact]
        public void ValueOutsideTheKeysRangeIsRefusedAndTheOldValueStays()
        {
            LrSuperKeysShellTests.RunApp(() => OnLoop(() =>
            {
                Get<NSButton>(MainUI.speedKeysUI.View, "btnEditChangeValues").PerformClick(null);
                // Exposure's large step: 99 is outside its range and abc is not a number, so each
                // must leave both the box text and the table value unchanged.
                var box = Box("Exposure", "DeltaChangeLarge");
                var old = box.TextField.StringValue;
                foreach (var refused in new[] { "99", "abc" })
                {
                    box.TextField.StringValue = refused;
                    box.TextField.PerformClick(null);
                    Assert.Equal(old, box.TextField.StringValue);
                    // The table value is formatted in invariant culture so that it matches the box
                    // text whatever the machine's decimal separator.
                    Assert.Equal(old, LrCommands.SuperKeys.Find(k => k.Param == "Exposure").DeltaChangeLarge.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }));
        }

        [Fact]
        public void ResetRestoresTheDefaultKeyTableAndRebuildsThePanel()
        {
            LrSuperKeysShellTests.RunApp(() => OnLoop(() =>
            {
                var speedKeys = MainUI.speedKeysUI.View;
                Get<NSButton>(speedKeys, "btnEditChangeValues").PerformClick(null);
                // Exposure's step is first changed to 0.3 so the reset has something to undo.
                var box = Box("Exposure", "DeltaChange");
                box.TextField.StringValue = "0.3";
                box.TextField.PerformClick(null);
                Get<NSButton>(MainUI.speedKeysValuesUI.View, "_btnBackToSpeedKeys").PerformClick(null);

                // Reveal-panels is turned on first so the rebuilt panel's first checkbox can show
                // it; it is turned off again at the end.
                LrSuperKeysApp.sharedMenuBarManager.Setting_RevealPanels = true;
                Get<NSButton>(speedKeys, "btnLoadDefaultKeys").PerformClick(null);
                // The default step for Exposure is 0.05, both in the table and in the file.
                Assert.Equal(0.05m, Exposure);
                Assert.Contains("<DeltaChange>0.05</DeltaChange>", File.ReadAllText(Globals.SuperKeysXMLFile));
                // The rebuilt panel's reveal-panels box follows the saved preference.
                var panel = (NSStackView)Get<NSScrollView>(speedKeys, "SKScrollView").DocumentView;
                Assert.True(((NSButton)panel.ArrangedSubviews[0]).Enabled);

                // Reopening the values page shows the reset value in the rebuilt box.
                Get<NSButton>(speedKeys, "btnEditChangeValues").PerformClick(null);
                Assert.Equal("0.05", Box("Exposure", "DeltaChange").TextField.StringValue);
                LrSuperKeysApp.sharedMenuBarManager.Setting_RevealPanels = false;
            }));
        }

        // The shortcuts page, shown; and its rows.
        static ActionKeysUI Shortcuts()
        {
            // Shows page 1 and takes the shortcuts page on the loop, then returns it for use off
            // the loop.
            ActionKeysUI page = null;
            OnLoop(() => { ShowPage(1); page = MainUI.shortCutsUI.View; });
            return page;
        }

        static SKTextView[] Rows(ActionKeysUI page)
        {
            // Only the SKTextView subviews of the stack count as rows; the array is a snapshot, so
            // call Rows again after any change.
            SKTextView[] rows = null;
            OnLoop(() => rows = Get<NSStackView>(page, "ShortCutsStackView").ArrangedSubviews.OfType<SKTextView>().ToArray());
            return rows;
        }

        static void AddAndCreate(ActionKeysUI page)
        {
            // The add control is an NSBox, so its first gesture recognizer is set to Recognized;
            // Create is clicked in a second OnLoop so the add's work has run first.
            OnLoop(() => Get<NSBox>(page, "btnAdd").GestureRecognizers[0].State = NSGestureRecognizerState.Recognized);
            OnLoop(() => Get<NSButton>(page, "btnCreateAction").PerformClick(null));
        }

        // Waits for the save button that creating a shortcut brings up.
        static void SaveShown(ActionKeysUI page) =>
            WaitFor(() => { var shown = false; OnLoop(() => shown = !Get<NSButton>(page, "btnSaveShortCut").Hidden); return shown; });

        // Types the keystroke into the shortcut label (the page's nib views are in no window here,
        // so the key goes to the label as its window would hand it).
        static void Keystroke(ActionKeysUI page, ushort keyCode, NSEventModifierMask modifiers) => OnLoop(() =>
            Get<SKTextView>(page, "superKeyLabel").KeyDown(NSEvent.KeyEvent(NSEventType.KeyDown, CGPoint.Empty, modifiers, 0, 0, null, "", "", false, keyCode)));

        /// <summary>
        /// Clicking Save raises an alert; its texts come back, such as "Shortcuts saved" or a first
        /// text of "Write Error".
        /// </summary>
        static string[] Save(ActionKeysUI page) => Answer(() => Get<NSButton>(page, "btnSaveShortCut").PerformClick(null));

        // Clicks the row, then the item of the menu it opens.
        static void RowMenu(ActionKeysUI page, SKTextView row, string item) => OnLoop(() =>
        {
            // A right mouse-down on the row opens the page's actions menu; the item is then run by
            // the index of its title.
            row.MouseDown(NSEvent.MouseEvent(NSEventType.RightMouseDown, CGPoint.Empty, 0, 0, 0, null, 0, 1, 1));
            var menu = Get<NSMenu>(page, "actionsMenu");
            menu.PerformActionForItem(menu.IndexOf(menu.ItemWithTitle(item)));
        });

        [Fact]
        public void AddedShortcutIsListedSavedForTheActionKeysAndSurvivesARestart()
        {
            // With no shortcut file, the store starts empty.
            File.Delete(Globals.ShortCutsXMLFile);
            LrSuperKeysShellTests.RunApp(() =>
            {
                var page = Shortcuts();
                AddAndCreate(page);
                SaveShown(page);
                // The label's text becomes the shortcut's name.
                OnLoop(() => Get<SKTextView>(page, "superKeyLabel").TextField.StringValue = "r command");
                // Key code 40 with Command, which the asserts below expect to show as K with
                // Command.
                Keystroke(page, 40, NSEventModifierMask.CommandKeyMask);

                Assert.Contains("Shortcuts saved", Save(page));
                var row = Assert.Single(Rows(page));
                // The redraw takes the old rows and the label out of the stack's subviews too.
                OnLoop(() => Assert.Equal(new NSView[] { row }, Get<NSStackView>(page, "ShortCutsStackView").Subviews));
                Assert.Equal("r command", row.TextField.StringValue);
                Assert.Equal("K", row.SuperKeyArea.StringValue);
                // Find returns the very item held in the store for K with Command.
                Assert.Same(AppSettings.DataStore.Items[0], ActionClass.Find(NSKey.K, ModifierKeyTypes.Command));
            });
            AppSettings.DataStore = null; // as in a new process, the store comes from its file
            LrSuperKeysShellTests.RunApp(() =>
            {
                // After the restart, both the row and the lookup come from the file.
                Assert.Equal("r command", Assert.Single(Rows(Shortcuts())).TextField.StringValue);
                Assert.Equal("r command", ActionClass.Find(NSKey.K, ModifierKeyTypes.Command).keyboardShortCut.MacCommand);
            });
            // Leaves no file and no loaded store for later tests.
            File.Delete(Globals.ShortCutsXMLFile);
            AppSettings.DataStore = null;
        }

        [Fact]
        public void InBoxAddWhileCreatingAShortcutKeepsItsKeystroke()
        {
            File.Delete(Globals.ShortCutsXMLFile);
            LrSuperKeysShellTests.RunApp(() =>
            {
                var page = Shortcuts();
                AddAndCreate(page);
                SaveShown(page);
                // No name is typed here: the keystroke is taken and the in-box Add is clicked
                // before Save, and the row must still show K.
                Keystroke(page, 40, NSEventModifierMask.CommandKeyMask);
                OnLoop(() => Get<NSButton>(page, "btnAddInBox").PerformClick(null));
                Assert.Contains("Shortcuts saved", Save(page));
                Assert.Equal("K", Assert.Single(Rows(page)).SuperKeyArea.StringValue);
            });
            File.Delete(Globals.ShortCutsXMLFile);
            AppSettings.DataStore = null;
        }

        [Fact]
        public void RowMenuEditsTheKeystrokeTogglesAndRemovesTheShortcut()
        {
            // Seeds the store file with one enabled shortcut in JSON; nulling the store makes the
            // app read that file.
            File.WriteAllText(Globals.ShortCutsXMLFile, "{\"Items\":[{\"dictionaryKey\":\"a\",\"ShortcutName\":\"w\",\"ActionValue\":\"W\",\"ActionKey\":\"W\",\"IsEnabled\":true,\"Type\":20}]}");
            AppSettings.DataStore = null;
            LrSuperKeysShellTests.RunApp(() =>
            {
                var page = Shortcuts();
                // Edit reopens the row's keystroke; key code 1 with Shift is expected to show as S
                // and to be found as S with Shift.
                RowMenu(page, Rows(page)[0], "Edit");
                Keystroke(page, 1, NSEventModifierMask.ShiftKeyMask);
                OnLoop(() => Get<NSButton>(page, "btnAddInBox").PerformClick(null));
                Save(page);
                Assert.Equal("S", Rows(page)[0].SuperKeyArea.StringValue);
                Assert.NotNull(ActionClass.Find(NSKey.S, ModifierKeyTypes.Shift));

                // Enable/Disable raises an alert. After it, the disabled row offers Enable in its
                // tooltip, Find no longer returns the shortcut, and the file records IsEnabled as
                // false.
                Answer(() => RowMenu(page, Rows(page)[0], "Enable/Disable"));
                Assert.Equal("Enable", Rows(page)[0].TextField.ToolTip);
                Assert.Null(ActionClass.Find(NSKey.S, ModifierKeyTypes.Shift));
                Assert.Contains("\"IsEnabled\":false", File.ReadAllText(Globals.ShortCutsXMLFile));

                // Remove also answers an alert, leaves no rows and writes an empty Items list.
                Assert.Contains("Shortcuts saved", Answer(() => RowMenu(page, Rows(page)[0], "Remove")));
                Assert.Empty(Rows(page));
                Assert.Equal("{\"Items\":[]}", File.ReadAllText(Globals.ShortCutsXMLFile));
            });
        }

        [Fact]
        public void ShortcutThatCantBeWrittenShowsTheWriteErrorAndIsNotListed()
        {
            File.Delete(Globals.ShortCutsXMLFile);
            Directory.CreateDirectory(Globals.ShortCutsXMLFile); // the store's file can't be written
            // The finally block frees the path and the store even when an assert fails, so later
            // tests can write the file.
            try
            {
                LrSuperKeysShellTests.RunApp(() =>
                {
                    var page = Shortcuts();
                    AddAndCreate(page);
                    SaveShown(page);
                    Keystroke(page, 40, 0);
                    // The alert's first text is its title; the failed save must leave no row and
                    // no item in the store.
                    Assert.Equal("Write Error", Save(page)[0]);
                    Assert.Empty(Rows(page));
                    Assert.Empty(AppSettings.DataStore.Items);
                });
            }
            finally
            {
                Directory.Delete(Globals.ShortCutsXMLFile);
                AppSettings.DataStore = null;
            }
        }

        [Fact]
        public void DraggingOverAPresetRowTheStackHasNotLaidOutLeavesTheRows()
        {
            LrSuperKeysShellTests.RunApp(() =>
            {
                // Opens the speed menu window and waits until it is visible before touching its
                // views.
                OnLoop(() => LrSuperKeysApp.ToggleSpeedMenuWindow());
                WaitFor(() => { var shown = false; OnLoop(() => shown = LrSuperKeysApp.speedMenu.Window.IsVisible); return shown; });
                OnLoop(() =>
                {
                    // The rows have their places; the stack's own frame is still empty, so the
                    // pointer is past its bounds and the hit test finds no view.
                    var stack = (DragStackView)Get<NSScrollView>(LrSuperKeysApp.speedMenu.ContentViewController, "LocalPresetsScrollView").DocumentView;
                    // Rows are placed top to bottom, each 30 points high: with 3 rows, row 0 sits
                    // at y 60, row 1 at 30 and row 2 at 0.
                    var rows = stack.ArrangedSubviews;
                    for (int i = 0; i < rows.Length; i++)
                        rows[i].Frame = new CGRect(0, 30 * (rows.Length - 1 - i), 200, 30);
                    // The same dragged event at (5,5) goes to MouseDown and then MouseDragged; the
                    // order of the rows must not change.
                    var drag = NSEvent.MouseEvent(NSEventType.LeftMouseDragged, new CGPoint(5, 5), 0, 0, 0, null, 0, 1, 1);
                    stack.MouseDown(drag);
                    stack.MouseDragged(drag);
                    Assert.Equal(rows, stack.ArrangedSubviews);
                });
            });
        }

        [Fact]
        public void ShortcutFileThatCantBeReadLeavesSpeedKeysWorkingAndShowsItsErrorPrompt()
        {
            // A store file that cannot be parsed.
            File.WriteAllText(Globals.ShortCutsXMLFile, "{ not json");
            AppSettings.DataStore = null;
            // Started with the editor present: the engine loads the shortcuts at start.
            using (var app = new SpeedKeysEngineTests.EngineApp())
            {
                // Presses W, then Equal, then releases W; a Whites action must still reach the
                // plug-in, so speed keys work without the store.
                SpeedKeysEngineTests.Keys("+W", "Equal", "-W");
                WaitFor(() => app.Plugin.Received.Any(r => r.StartsWith("LrCAction:Whites,")));
                // The store stays unloaded after the failed read.
                Assert.Null(AppSettings.DataStore);
                var page = Shortcuts();
                // Add and Create raise the error alert, with the title Error and a message
                // containing Invalid, and no shortcut label is made.
                var texts = Answer(() => AddAndCreate(page));
                Assert.Equal("Error", texts[0]);
                Assert.Contains("Invalid", texts[1]);
                OnLoop(() => Assert.Null(Get<SKTextView>(page, "superKeyLabel")));
            }
            File.Delete(Globals.ShortCutsXMLFile);
            AppSettings.DataStore = null;
        }
    }
}
