/*
 * Lists the stored shortcut actions as rows in a stack view and lets the user create, edit, enable
 * or disable, and remove them. When the nib wakes, the view reads the store, builds the row
 * context menu and draws the rows. After that, the buttons switch between a listing state and an
 * edit panel (AddNewShortcutView). The work in progress sits in two fields: newAction is the
 * action being created or the copy about to be saved, and actionToUpdate is the stored action
 * under edit. Keystrokes reach UpdateActionKeyPress, which writes into whichever of the two is
 * set. Saves and removals get an updated store from AppActions, write it with
 * AppSettings.UpdateDataStore, then redraw the list. lblShortCutPathInfo.Tag carries the row a
 * menu was opened on from the menu to its handlers.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LrSuperKeys.Extensions;

namespace LrSuperKeys
{
	/// <summary>
	/// Exported to the Objective-C runtime as ShortCutsUI rather than ActionKeysUI, so native
	/// lookups find the class under that name.
	/// </summary>
	[Register("ShortCutsUI")]
	public class ActionKeysUI : NSView
	{
		[Outlet]
		NSView AddNewShortcutView { get; set; }
		[Outlet]
		NSBox btnAdd { get; set; }
		[Outlet]
		NSButton btnAddInBox { get; set; }
		[Outlet]
		NSButton btnCancel { get; set; }
		[Outlet]
		NSButton btnCreateAction { get; set; }
		[Outlet]
		NSButton btnSaveShortCut { get; set; }
		[Outlet]
		NSImageView btnSuperKey { get; set; }
		[Outlet]
		NSTextField lblShortCutPathInfo { get; set; }
		[Outlet]
		NSStackView ShortCutsStackView { get; set; }
		[Outlet]
		AppKit.NSStackView SK1Grp { get; set; }
		[Outlet]
		AppKit.NSStackView SK2Grp { get; set; }
		[Outlet]
		AppKit.NSStackView SK3Grp { get; set; }
		[Outlet]
		AppKit.NSStackView SK4Grp { get; set; }
		[Outlet]
		AppKit.NSStackView SKStackView { get; set; }
		[Outlet]
		AppKit.NSButton SpaceBarCheckBox { get; set; }

        /// <summary>
        /// The label row built by CreateShortcutStackView for the shortcut being added or edited.
        /// It stays null until that method runs, so BtnCancel_Activated reaches it through ?. while
        /// UpdateAction and the save handler dereference it directly.
        /// </summary>
        SKTextView superKeyLabel;
        /// <summary>
        /// Rebuilt by CreateActionsContextMenu; row handlers read this field when they fire, so
        /// they open the latest menu.
        /// </summary>
        NSMenu actionsMenu;
        /// <summary>
        /// Together with actionToUpdate this forms the editing state: (set, null) is a new
        /// shortcut, (null, set) is an edit, and any other pair makes UpdateActionKeyPress ignore
        /// keystrokes.
        /// </summary>
        Action newAction = null;
        /// <summary>
        /// The stored action under edit; BtnSaveAction_Activated passes it to AppActions.EditAction
        /// as the object to replace.
        /// </summary>
        Action actionToUpdate = null;

		/// <summary>
		/// The first nine outlets are only dropped. The six below are disposed as well, which
		/// releases their native views before the references are cleared.
		/// </summary>
		private void ReleaseDesignerOutlets()
        {
            ShortCutsStackView   = null;   
            AddNewShortcutView   = null;
            lblShortCutPathInfo  = null;
            btnSuperKey          = null;
            btnCreateAction      = null;
            btnSaveShortCut      = null;
            btnAddInBox          = null;
            btnCancel            = null;
            btnAdd               = null;

			if (SK1Grp != null) {
				SK1Grp.Dispose ();
				SK1Grp = null;
			}

			if (SK2Grp != null) {
				SK2Grp.Dispose ();
				SK2Grp = null;
			}

			if (SK3Grp != null) {
				SK3Grp.Dispose ();
				SK3Grp = null;
			}

			if (SK4Grp != null) {
				SK4Grp.Dispose ();
				SK4Grp = null;
			}

			if (SKStackView != null) {
				SKStackView.Dispose ();
				SKStackView = null;
			}

			if (SpaceBarCheckBox != null) {
				SpaceBarCheckBox.Dispose ();
				SpaceBarCheckBox = null;
			}
        }

        #region Constructors

        // Called when created from unmanaged code
        public ActionKeysUI(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ActionKeysUI(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
        }

		// Shared initialization code
		public override void AwakeFromNib()
		{
            // Outlets are connected only by the time the nib wakes, not in the constructors, so
            // all setup that touches them starts here.
            InitShortcutUI();
		}

		#endregion

        /// <summary>
        /// The store is read before the first redraw, because RedrawShortcuts draws nothing while
        /// AppSettings.DataStore is null.
        /// </summary>
        private void InitShortcutUI()
        {
            ShortCutsUI_Load(this, EventArgs.Empty);
            CreateActionsContextMenu();
            RedrawShortcuts();

            btnCreateAction.Activated += BtnCreateAction_Activated;
            btnAddInBox.Activated += EditAction_Activated;
            btnCancel.Activated += BtnCancel_Activated;
            // btnAdd is an NSBox, which has no Activated event, so a click gesture recognizer
            // forwards its clicks to BtnAdd_Activated.
            btnAdd.AddGestureRecognizer(new NSClickGestureRecognizer(() => BtnAdd_Activated(btnAdd, EventArgs.Empty)));
            btnSaveShortCut.Activated += BtnSaveAction_Activated;

            // The view must be layer-backed before Layer exists, so WantsLayer is set ahead of the
            // background colour.
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.FromRgba(84f / 255, 84f / 255, 84f / 255, 1.0f).CGColor;
        }

        #region Workflows

        /// <summary>
        /// Runs on the UI thread. Only the folder lookup and the two table calls are moved to
        /// worker threads with Task.Run.
        /// </summary>
        private async void BtnCreateAction_Activated(object sender, EventArgs e)
        {
            var path = await Task.Run(() => GetShortCutsFolder());
            var saveResponse = AppActions.ReadActionsFile();

            // && binds tighter than ||, so a ReadFileError always stops here, while a JsonError
            // stops only when AppSettings.DataStore is null. A JsonError with a loaded store
            // carries on.
            if (saveResponse is FileIOObject.ReadFileError || saveResponse is FileIOObject.JsonError && AppSettings.DataStore is null)
            {
                var msg = saveResponse is FileIOObject.ReadFileError ? ((FileIOObject.ReadFileError)saveResponse).Error.Message : ((FileIOObject.JsonError)saveResponse).Error.Message;
                PrepareAndSendPrompt("Shortcut Error", "Error", msg);
                Logger.DebugWriteLine(msg, DebugLevel.Error);
                return;
            }

            // Unlike the checks above, this branch does not return: the edit panel below still
            // opens, with newAction left as it was.
            if (path is FileIOObject.ExistsError)
            {
                PrepareAndSendPrompt("Shortcut Error", "Error", "File path not found, check that the plugin is installed:" + ((FileIOObject.ExistsError)path).Error.Message);
                Logger.DebugWriteLine((((FileIOObject.ExistsError)path).Error.Message), DebugLevel.Error);
            }
            else     
            {
                // ShortcutName carries over from any earlier newAction; the remaining fields are
                // filled in by MatchAction. A new action is no edit of an earlier one.
                actionToUpdate = null;
                newAction = new()
                {
                    dictionaryKey = null,
                    actionFilePath = path.ToString(),
                    actionName = null,
                    actionKey = null,
                    actionModifiers = null,
                    ShortcutName = newAction?.ShortcutName,
                    ModifierKey = superKeyLabel?.flags ?? ModifierKeyTypes.None,
                    ActionValue = null,
                    ShiftKey = null,
                    TransferableFilePath = null
                };

                // MatchAction fills in the action from the table. AddActionWithoutAPrompt then
                // returns either one of the two error cases checked below or a value that
                // Wrapper.fromJson turns back into an Action.
                var actionSet = await Task.Run(() => new FilterActionsTable().MatchAction(newAction));
                var actionSelected = await Task.Run(() => new FilterActionsTable().AddActionWithoutAPrompt(actionSet));

                if (actionSelected is FileIOObject.JsonError || actionSelected is FileIOObject.ActionsTableError)
                {
                    var msg = actionSelected is FileIOObject.JsonError ? ((FileIOObject.JsonError)actionSelected).Error.Message : ((FileIOObject.ActionsTableError)actionSelected).Error.Message;

                    PrepareAndSendPrompt("Shortcut Error", "Error", msg);
                    Logger.DebugWriteLine(msg, DebugLevel.Error);                   
                    return;
                }

                newAction = new Wrapper(actionSelected).fromJson();
            }

            // newAction is set by now, so CreateShortcutStackView adds only the label row, without
            // the two InsertPointComponent markers.
            CreateShortcutStackView();
            CreateActionsContextMenu();

            btnCancel.Hidden = false;
            btnAdd.Hidden = true;
            btnAddInBox.Hidden = false;
            btnSaveShortCut.Hidden = false;
            AddNewShortcutView.Hidden = false;

        }

        /// <summary>
        /// A create writes the key into ActionValue and ModifierKey, while an edit writes it into
        /// actionKey and actionModifiers. RedrawShortcuts reads actionKey first and ActionValue
        /// second. For example, pressing K with a modifier while creating sets
        /// newAction.ActionValue to "K" and ModifierKey to that modifier, and leaves actionToUpdate
        /// null.
        /// </summary>
        private void UpdateActionKeyPress(object sender, string key, ModifierKeyTypes modifierKey)
        {
            (newAction, actionToUpdate) = (newAction, actionToUpdate) switch
            {
                // save a new action from keystrokes
                (Action n, null) => (n with { ActionValue = key, ModifierKey = modifierKey }, null),

                // update an action from keystrokes
                (null, Action u) => (null, u with { actionKey = key, actionModifiers = modifierKey }),

                _ => (newAction, actionToUpdate)
            };


        }

        #endregion

        #region Control Behaviors

        /// <summary>
        /// The menu a shortcut row opens (lblShortCutPathInfo.Tag holds the row): edit its
        /// keystroke, remove it, enable or disable it.
        /// </summary>
        private void CreateActionsContextMenu()
        {
            // A fresh menu replaces the previous one on each call. Each item handler reads
            // lblShortCutPathInfo.Tag when it runs, so the menu serves whichever row last opened
            // it.
            actionsMenu = new NSMenu();
            actionsMenu.AddItem(new NSMenuItem("Edit", (sender, e) =>
            {
                // Clearing newAction puts the state in edit mode, (null, action), so keystrokes
                // now go to actionToUpdate. UpdateShortCutPathInfo and CreateShortcutStackView
                // both read that state.
                newAction = null;
                actionToUpdate = AppActions.GetAllActions()[(int)lblShortCutPathInfo.Tag];
                UpdateShortCutPathInfo();
                CreateShortcutStackView();
                BtnAdd_Activated(sender, e);
            }));
            actionsMenu.AddItem(new NSMenuItem("Remove", RemoveShortcut_Activated));
            actionsMenu.AddItem(new NSMenuItem("Enable/Disable", (sender, e) =>
            {
                actionToUpdate = AppActions.GetAllActions()[(int)lblShortCutPathInfo.Tag];
                // The toggled copy goes into newAction while actionToUpdate stays set, so the save
                // takes its edit branch. Both are cleared afterwards, so no edit stays open.
                newAction = actionToUpdate with { IsEnabled = !actionToUpdate.IsEnabled };
                BtnSaveAction_Activated(sender, e);
                (newAction, actionToUpdate) = (null, null);
            }));
        }

        public void BtnCancel_Activated(object sender, EventArgs e)
        {
            // Only newAction is cleared here; actionToUpdate keeps whatever edit target it had.
            superKeyLabel?.ToggleButton.Hidden = true;
            newAction = null;
            AddNewShortcutView.Hidden = true;

            btnCancel.Hidden = true;
            btnAdd.Hidden = false;

            btnSaveShortCut.Hidden = true;
            btnAddInBox.Hidden = true;

        }

		/// <summary>
		/// Opens the panel with btnAddInBox in place of Save; pressing it runs UpdateAction, which
		/// shows Save instead.
		/// </summary>
		private void BtnAdd_Activated(object sender, EventArgs e)
		{
            AddNewShortcutView.Hidden = false;

            btnCancel.Hidden = false;
            btnAdd.Hidden = true;

            btnSaveShortCut.Hidden = true;
            btnAddInBox.Hidden = false;
        }

        /// <summary>
        /// With no store loaded this returns before clearing, so the rows already shown stay on
        /// screen.
        /// </summary>
        public void RedrawShortcuts()
        {
            if (AppSettings.DataStore is null)
                return;

            // Clears the stack first (its layout and its subviews), so the redraw does not stack
            // new rows on top of the old ones.
            ShortCutsStackView.ArrangedSubviews.ToList().ForEach(it => { ShortCutsStackView.RemoveArrangedSubview(it); it.RemoveFromSuperview(); });
            var actions = AppActions.GetAllActions();
            // Rows follow this sorted order, and each row's Tag is its position in it.
            var sortedActions = AppActions.AlwaysSortActionsFilesFirst(actions).ToList();

            for(var i=0;i < sortedActions.Count;i++)
            {
                var action = sortedActions[i];

                var superKeyTextView = new SKTextView
                {
                    BackgroundColor = NSColor.FromRgba(56f / 255, 56f / 255, 56f / 255, 1),
                    SKButton = btnSuperKey
                };

                // Each row sends its key events to two handlers: this one feeds the editing state,
                // and the one added further down opens the row menu.
                superKeyTextView.Action += UpdateActionKeyPress;

                superKeyTextView.TextField.ToolTip = action.IsEnabled ? "Disable" : "Enable";


                bool hasKey = false;
                // An edited key (actionKey) is shown ahead of the key set at creation
                // (ActionValue). With neither, the row shows no key.
                if (!(action.actionKey is null))
                {
                    superKeyTextView.SuperKeyArea.StringValue = action.actionKey;
                    superKeyTextView.ModifierKeyArea.AddKeyCaps = action.actionModifiers.ToString();

                    hasKey = true;

                }
                else if (action.ActionValue != null)
                {
                    superKeyTextView.SuperKeyArea.StringValue = action.ActionValue.ToString();
                    superKeyTextView.ModifierKeyArea.AddKeyCaps = action.ModifierKey.ToString();

                    hasKey = true;

                }

                // Rows with a key or with commands show the modifier area and the name in the key
                // font. Other rows show the shortcut label only when the action is a group.
                if (hasKey || action.Commands is not null)
                {
                    superKeyTextView.ModifierKeyArea.Hidden = false;
                    superKeyTextView.ShortCutLabel.Hidden = true;
                    superKeyTextView.TextField.Font = superKeyTextView.SuperKeyArea.Font;

                }
                else           
                    superKeyTextView.ShortCutLabel.Hidden = !action.Group;
                

                superKeyTextView.TextField.StringValue = action.ShortcutName;


                // The Tag holds the row's index in the sorted list, not in actions.
                superKeyTextView.Tag = i;

                switch (action.IsEnabled)
                {
                    case true:
                        superKeyTextView.TextField.TextColor = NSColor.Highlight;
                        break;
                    case false:
                        superKeyTextView.TextField.TextColor = NSColor.DisabledControlText;
                        break;
                }

                var keyArea = superKeyTextView.SuperKeyArea;
                keyArea.SetButtonType(NSButtonType.MomentaryChange);
                keyArea.BezelStyle = NSBezelStyle.ShadowlessSquare;
                // action is declared inside the loop, so each row's handler captures its own
                // action, not the last one.
                keyArea.Activated += (s, e) => { SetSpecialKey(keyArea, action);  };


                // Stores this row's index in lblShortCutPathInfo.Tag before the menu opens; the
                // menu handlers read it back.
                superKeyTextView.Action += (sender, key, modifierKey) =>
                {
                    lblShortCutPathInfo.Tag = superKeyTextView.Tag;
                    superKeyTextView.OpenMenu(actionsMenu, NSApplication.SharedApplication.CurrentEvent, superKeyTextView, superKeyTextView.flags);
                };

                ShortCutsStackView.AddArrangedSubview(superKeyTextView);


            }

            // i1 and i2 are positions in the sorted list, as the rows stand (-1 and 0 when no
            // action has IsInAPackage null).
            var i1 = sortedActions.IndexOf(sortedActions.FirstOrDefault(w => w.IsInAPackage is null));
            // For example, with sorted rows [packaged, null, null, packaged], i1 is 1 and i2 is 3,
            // one past the last row with IsInAPackage null.
            var i2 = sortedActions.IndexOf(sortedActions.LastOrDefault(w => w.IsInAPackage is null)) + 1;

            PackageTextCollection packageTextCollection = new(ShortCutsStackView, i1, i2);

        }

        private void UpdateAction()
        {
            // With no edit in progress, the action being created is the one updated.
            var updated = actionToUpdate ?? newAction;
            // GetActionObject returns either one of the two error cases checked next or a Wrapper
            // whose Obj is the full action.
            var w = AppActions.GetActionObject(updated);

            if (w is FileIOObject.ReadFileError || w is FileIOObject.JsonError)
            {
                var msg = w is FileIOObject.ReadFileError ? ((FileIOObject.ReadFileError)w).Error.Message : ((FileIOObject.JsonError)w).Error.Message;

                PrepareAndSendPrompt("Action Edit Error", "Edit Error", msg);
             }           
            else
            {
                newAction = ((Wrapper)w).Obj;
                // The action is rebuilt from the file, so the key and modifiers gathered on the
                // edited action are copied onto it; otherwise they would be lost.
                newAction = newAction with { actionKey = updated.actionKey, actionModifiers = updated.actionModifiers };

                AddNewShortcutView.Hidden = false;
                btnCancel.Hidden = false;
                btnAdd.Hidden = true;

                btnSaveShortCut.Hidden = false;
                btnAddInBox.Hidden = true;

                // superKeyLabel must already exist, which holds once CreateShortcutStackView has
                // run.
                superKeyLabel.ToggleButton.Hidden = false;
                superKeyLabel.UpdateControls();
            }
        }

        #endregion

        #region Button Actions

        private void EditAction_Activated(object sender, EventArgs e)
        {
            UpdateAction();
        }

        private void BtnSaveAction_Activated(object sender, EventArgs e)
        {

            Actions updatedStore;
            // The row the menu was last opened on; for a save started from the panel it is
            // whatever row was tagged last.
            var selectedIdx = (int)lblShortCutPathInfo.Tag;
            // A new shortcut is named by the text typed in its label.
            if (actionToUpdate is null)
                newAction = newAction with { ShortcutName = superKeyLabel.TextField.StringValue, IsEnabled = true };
            // menuChoices holds the first and last row indexes. In the edit switch below, editing
            // either of those rows saves through NullifyProps and keeps actionToUpdate. Any other
            // edit saves through Regularize and clears it, and a save without an edit goes through
            // SaveAction.
            var menuChoices = new List<int>() { 0, ShortCutsStackView.ArrangedSubviews.Length - 1 };

            // The first and last rows get fixed action names. For example, with 5 rows, tag 0 is
            // named onShortcutsStart.sh, tag 4 is named onShortcutsEnd.sh, and tags 1 to 3 keep
            // their names. A null newAction passes through unchanged.
            newAction = (selectedIdx, newAction) switch
            {
                (0, Action t) => (t with { actionName = "onShortcutsStart.sh" }).Regularize(),
                (var idx, Action t) when idx == ShortCutsStackView.ArrangedSubviews.Length - 1 => (t with { actionName = "onShortcutsEnd.sh" }).Regularize(),
                (_, Action t) => t.Regularize(),
                _ => newAction
            };

            (updatedStore, actionToUpdate) = (actionToUpdate, newAction) switch
            {
                    // save an action
                    (null, _) =>  (AppActions.SaveAction(newAction), null),
    
                    // interact with an existing action (edit or toggle)
                    (Action Act, _) when menuChoices.Contains(selectedIdx) => (AppActions.EditAction(newAction.NullifyProps(), actionObj: Act), Act),
                    (Action Act, _) => (AppActions.EditAction(newAction.Regularize(), actionObj: Act), null)
             };

             // Any other result, or an error case whose Error is null, shows no prompt. A
             // StartupError also hides the label's toggle button.
             switch (AppSettings.UpdateDataStore(updatedStore))
            {
                case FileIOObject.SuccessObj success:
                    PrepareAndSendPrompt("Action Complete", "Shortcut Configuration", success.Message);
                    break;
                case FileIOObject.WriteFileError writeFileError when writeFileError.Error is not null:
                    PrepareAndSendPrompt("Action Error", "Write Error", writeFileError.Error.Message);
                    break;
                case FileIOObject.UpdateError updateFileError when updateFileError.Error is not null:
                    PrepareAndSendPrompt("Action Error", "Update Error", updateFileError.Error.Message);
                    break;
                case FileIOObject.StartupError updateStartupError when updateStartupError.Error is not null:
                    {
                        PrepareAndSendPrompt("Action Error", "Update Error", updateStartupError.Error.Message);
                        superKeyLabel.ToggleButton.Hidden = true;
                        break;
                    }
            }
            
            // The list is redrawn and the panel closed whatever the write result was.
            RedrawShortcuts();

            btnCancel.Hidden = true;
            btnAdd.Hidden = false;
            AddNewShortcutView.Hidden = true;
        }

        private void RemoveShortcut_Activated(object sender, EventArgs e)
        {
            var allActions = AppActions.GetAllActions();
            // The tagged row's index is passed with the whole action list, and DeleteAction
            // returns the store with that action removed.
            var updatedStore = AppActions.DeleteAction(lblShortCutPathInfo.Tag, allActions);
            switch (AppSettings.UpdateDataStore(updatedStore))
            {
                case FileIOObject.SuccessObj s:
                    PrepareAndSendPrompt("Removed Shortcut", "Shortcut Configuration", s.Message);
                    break;
                case FileIOObject.WriteFileError writeFileError when writeFileError.Error is not null:
                    PrepareAndSendPrompt("Action Error", "Write Error", writeFileError.Error.Message);
                    break;
                case FileIOObject.UpdateError updateFileError when updateFileError.Error is not null:
                    PrepareAndSendPrompt("Action Error", "Update Error", updateFileError.Error.Message);
                    break;
            }

            // lblShortCutPathInfo is taken out of the stack and its superview before the redraw
            // rebuilds the rows.
            ShortCutsStackView.RemoveArrangedSubview(lblShortCutPathInfo);
            lblShortCutPathInfo.RemoveFromSuperview();

            RedrawShortcuts();

            btnCancel.Hidden = false;
            btnAdd.Hidden = true;
            btnSaveShortCut.Hidden = false;
            btnAddInBox.Hidden = true;
        }

        #endregion

        /// <summary>
        /// Turns off every row that has a selectable text field, then shows the file path for the
        /// tagged row and sets the menu button state for that index.
        /// </summary>
        private void UpdateShortCutPathInfo()
        {
            ShortCutsStackView.ArrangedSubviews.ToList().ForEach(it =>
            {
                if ((it as SKTextView)?.SelectableTextField is not null)
                    (it as SKTextView).OffState();
            });

            var selectedIndex = (int)lblShortCutPathInfo.Tag;

            lblShortCutPathInfo.StringValue = AppActions.GetActionFilePathForDisplay(selectedIndex);

            SetShortCutMenuButtonState(selectedIndex);
        }

        #region load
        private void ShortCutsUI_Load(object sender, EventArgs e)
        {
            StoreData.Instance.ReadStore();
        }

        #endregion

        /// <summary>
        /// In edit mode (newAction null) the label row is bracketed by InsertPointComponent(0) and
        /// (1). The rows go on the end of the stack, after the ones already drawn.
        /// </summary>
        public void CreateShortcutStackView()
        {
            if (newAction is null)
                ShortCutsStackView.AddArrangedSubview(new InsertPointComponent(0));
            superKeyLabel = new()
            {
                SKButton = btnSuperKey,
                TextField = new NSTextField
                {
                    ToolTip = "Add Text"
                }
            };

            // A keystroke in the label is the shortcut's key and modifier.
            superKeyLabel.Key_Down += (sender, key, modifierKey) => UpdateActionKeyPress(sender, key.ToString(), modifierKey);
            // Any Action event on the label opens the row menu at the current event's position.
            superKeyLabel.Action += (object sender, string key, ModifierKeyTypes modifierKey) =>
            {
                superKeyLabel.OpenMenu(actionsMenu, NSApplication.SharedApplication.CurrentEvent, superKeyLabel, superKeyLabel.flags);
            };

            // Pushes the label's current text through the same path as a keystroke, with modifier
            // value 0. This fills the key fields of whichever action the editing state points to.
            UpdateActionKeyPress(this, superKeyLabel.TextField.StringValue, 0);
            newAction = newAction?.NullifyProps();

            ShortCutsStackView.AddArrangedSubview(superKeyLabel);

            if(newAction is null)
                 ShortCutsStackView.AddArrangedSubview(new InsertPointComponent(1));
        }
    }
}
