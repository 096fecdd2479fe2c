/*
 * Builds an MMC snap-in that shows and edits the settings of the Windows service named WmService,
 * kept under its Parameters registry key. The constructor opens that key once, read-only, and
 * hands it to every property control. The controls for each group go into that group's scope node
 * Tag. PropertiesListView reads the Tag and builds one result row per control, with the control as
 * the row's Tag, so OnAddPropertyPages can wrap it in a property page. WmServiceScopeNode drives
 * the service from the actions pane and writes every group's values back to the registry before a
 * start, before a restart, and when it is finalized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;
using Microsoft.ManagementConsole;

using Microsoft.Win32;
using System.ServiceProcess;

namespace WinMessengerPropertiesViewSnapIn
{
    //SnapInSettings attribute sets GUID of the snap-in, that identifies the snap-in and can't be changed
    [SnapInSettings("{0A1660E5-BAC6-440b-AA91-2DB8C0F48CEA}",
        Vendor = "BrareNex Research, LLC.",
        DisplayName = "WinMessenger Service Properties",
        Description = "Shows and allows to edit properties of the WinMessenger service.")]
    //SnapInAbout attribute provides system with info about an image to use as a small icon (identified by IconId)
    [SnapInAbout("WmSnapIn.dll", ApplicationBaseRelative = true, IconId = 32512, LargeFolderBitmapId = 101, SmallFolderBitmapId = 101, VendorId = 101, VersionId = 1)]
    public class WinMsgPropertiesViewSnapIn : SnapIn
    {
        /// <summary>
        /// Read-only handle on the service's Parameters key, shared by every control built below;
        /// it stays null if the key is absent or cannot be opened, and the finalizer closes it.
        /// </summary>
        private RegistryKey m_rkSettings;

        /// <summary>
        /// The order of steps matters: the action group is added before UpdateScActions runs,
        /// because that method looks it up as ActionsPaneItems[0] and silently returns if it is not
        /// there.
        /// </summary>
        public WinMsgPropertiesViewSnapIn()
        {
            // Create nodes and add to SnapIn parent nodes collection

            //create root node (service node)
            WmServiceScopeNode serviceNode = new WmServiceScopeNode();
            serviceNode.DisplayName = Properties.Resources.ServiceDisplayName;
            // Setting RootNode makes the service node the top of the tree that MMC shows; the five
            // group nodes below become its children.
            this.RootNode = serviceNode;

            //create groups nodes
            ScopeNode generalNode = new ScopeNode();
            // Index 2 is the folder icon added to SmallImages further down; the images are added
            // after the nodes are built, but the index is only resolved when MMC draws them.
            generalNode.ImageIndex = 2; generalNode.SelectedImageIndex = 2;
            generalNode.DisplayName = Properties.Resources.GenericParams;
            // The order the children are added is the order SaveSettings walks them when writing
            // values back.
            serviceNode.Children.Add(generalNode);
            ScopeNode usersListNode = new ScopeNode();
            usersListNode.ImageIndex = 2; usersListNode.SelectedImageIndex = 2;
            usersListNode.DisplayName = Properties.Resources.UserslistParams;
            serviceNode.Children.Add(usersListNode);
            ScopeNode loggingNode = new ScopeNode();
            loggingNode.ImageIndex = 2; loggingNode.SelectedImageIndex = 2;
            loggingNode.DisplayName = Properties.Resources.LoggingParams;
            serviceNode.Children.Add(loggingNode);
            ScopeNode sendMsgNode = new ScopeNode();
            sendMsgNode.ImageIndex = 2; sendMsgNode.SelectedImageIndex = 2;
            sendMsgNode.DisplayName = Properties.Resources.SendMsgParams;
            serviceNode.Children.Add(sendMsgNode);
            ScopeNode recvMsgNode = new ScopeNode();
            recvMsgNode.ImageIndex = 2; recvMsgNode.SelectedImageIndex = 2;
            recvMsgNode.DisplayName = Properties.Resources.RecvMsgParams;
            serviceNode.Children.Add(recvMsgNode);

            // An exception from opening the key, such as a denied access, also leaves m_rkSettings
            // null, so the snap-in still loads and shows its nodes.
            try
            {
                // OpenSubKey returns null when a key is missing, and the controls below then get
                // null and must cope with it.
                m_rkSettings = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\WmService\Parameters");
            }
            catch (System.Exception)
            {
                ; //something wrong, nothing to do
            }

            //create tags for groups nodes
            PropertyValuePageControl[] loggingControls =
            {
		            new WhatLogControl(m_rkSettings),
                new LogTypeControl(m_rkSettings),
		            new LogFileFolderControl(m_rkSettings),
		            new LogScheduleControl(m_rkSettings),
		            new NumericPropertyControl(m_rkSettings,"LogMaxSize",
				            Properties.Resources.LogMaxSize,
				            Properties.Resources.Mb,8,0,32768,1),
		            new StringPropertyControl(m_rkSettings,"MessageSchemaLocation",Properties.Resources.XmlSchemaLocation),
		            new StringPropertyControl(m_rkSettings,"SoapUrl",Properties.Resources.SoapUrl),
		            new StringPropertyControl(m_rkSettings,"SoapMethodType",Properties.Resources.SoapMethodType),
		            new StringPropertyControl(m_rkSettings,"SoapMethodName",Properties.Resources.SoapMethodName),
		            new StringPropertyControl(m_rkSettings,"SoapNamespace",Properties.Resources.SoapNamespace)
            };
            // In each of these arrays, the order of the controls is the row order in the list view
            // and the order SaveSettings writes them; each control gets the same shared key.
            PropertyValuePageControl[] generalControls =
            {
		            new BoolPropertyControl(m_rkSettings,"RequireAuthentication",
					            BoolType.YESNO,
					            Properties.Resources.RequireAuthentication,
					            false),
		            new NumericPropertyControl(m_rkSettings,"ServiceIdleTime",
				            Properties.Resources.ServiceIdleTime,
				            Properties.Resources.ms,900000,0,3600000,1000),
                new NumericPropertyControl(m_rkSettings,"TerminateServiceTimeout",
				            Properties.Resources.TerminateServiceTimeout,
				            Properties.Resources.ms,1000,0,100000,100),
		            new StringPropertyControl(m_rkSettings,"MailslotName",Properties.Resources.MailslotName),
		            new BoolPropertyControl(m_rkSettings,"UseNetBios",
					            BoolType.ENDIS,
					            Properties.Resources.UseNetbios,
					            true),
		            new LicenseFilePropertyControl(m_rkSettings),
                new NumericPropertyControl(m_rkSettings,"DebugLevel",
				            Properties.Resources.DebugLevel,
				            "",0,0,100000,1),
                new FilePropertyControl(m_rkSettings,"DebugFile",
				            Properties.Resources.DebugFile,
				            "Log files|*.log|All files|*.*")
            };
            // Same pattern for the users list group; only the control types and their arguments
            // differ.
            PropertyValuePageControl[] usersListControls =
            {
		            new BoolPropertyControl(m_rkSettings,"MaintainUsersList",
					            BoolType.YESNO,
					            Properties.Resources.MaintainUsersList,
					            true),
                new BoolPropertyControl(m_rkSettings,"EnumTerminalUsers",
					            BoolType.YESNO,
					            Properties.Resources.EnumTerminalUsers,
					            true),
		            new BoolPropertyControl(m_rkSettings,"EnumDomainUsers",
					            BoolType.YESNO,
					            Properties.Resources.EnumDomainUsers,
					            true),
		            new BoolPropertyControl(m_rkSettings,"EnumWindowsNetworkUsers",
					            BoolType.YESNO,
					            Properties.Resources.EnumWindowsNetworkUsers,
					            true),
		            new UserAccountControl(m_rkSettings,"NetLogonAccount"),
		            new BoolPropertyControl(m_rkSettings,"EnumDcomUsers",
					            BoolType.YESNO,
					            Properties.Resources.EnumDcomUsers,
					            false),
		            new BoolPropertyControl(m_rkSettings,"EnumUserNames",
					            BoolType.YESNO,
					            Properties.Resources.EnumUserNames,
					            true),
		            new NumericPropertyControl(m_rkSettings,"UpdateUsersListInterval",
				            Properties.Resources.UpdateUsersListInterval,
				            Properties.Resources.ms,300000,0,3000000,30000),
		            new NumericPropertyControl(m_rkSettings,"TerminateUpdateUsersListTimeout",
				            Properties.Resources.TerminateUpdateUsersListTimeout,
				            Properties.Resources.ms,5000,0,100000,100)
            };
            // Controls for the send group; every entry is built from the shared key.
            PropertyValuePageControl[] sendMsgControls =
            {
		            new BoolPropertyControl(m_rkSettings,"AllowSendAnonymous",
					            BoolType.ENDIS,
					            Properties.Resources.AllowSendAnonymous,
					            false),
		            new BoolPropertyControl(m_rkSettings,"SendSmbMessages",
					            BoolType.ENDIS,
					            Properties.Resources.SendSmbMessages,
					            true),
		            new BoolPropertyControl(m_rkSettings,"SendDcomMessages",
					            BoolType.ENDIS,
					            Properties.Resources.SendDcomMessages,
					            true),
		            new BoolPropertyControl(m_rkSettings,"SendMailslotMessages",
					            BoolType.ENDIS,
					            Properties.Resources.SendMailslotMessages,
					            true),
		            new NumericPropertyControl(m_rkSettings,"TerminateSendTimeout",
				            Properties.Resources.TerminateSendTimeout,
				            Properties.Resources.ms,5000,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"MaxSmbMessageSize",
			                Properties.Resources.MaxSmbMessageSize,
				            Properties.Resources.Symbols,1600,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"MaxMailslotMessageSize",
				            Properties.Resources.MaxMailslotMessageSize,
				            Properties.Resources.Symbols,128,0,100000,100),
                    new NumericPropertyControl(m_rkSettings,"MaxDcomMessageSize",
				            Properties.Resources.MaxDcomMessageSize,
				            Properties.Resources.Symbols,32768,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"MailslotPartsTo",
				            Properties.Resources.MailslotPartsTo,
				            Properties.Resources.ms,600,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"SmbPartsTo",
				            Properties.Resources.SmbPartsTo,
				            Properties.Resources.ms,500,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"SmbCallTo",
				            Properties.Resources.SmbCallTo,
				            Properties.Resources.in500ms,120,0,100000,100),
		            new StringPropertyControl(m_rkSettings,"NbCallAlias",Properties.Resources.NbCallAlias)
            };
            // Controls for the receive group; UpdateLanasInterval is the only numeric control here
            // given System.Int32.MaxValue instead of a fixed upper figure.
            PropertyValuePageControl[] recvMsgControls =
            {
		            new BoolPropertyControl(m_rkSettings,"RecvSmbMessages",
					            BoolType.ENDIS,
					            Properties.Resources.RecvSmbMessages,
					            true),
		            new BoolPropertyControl(m_rkSettings,"RecvDcomMessages",
					            BoolType.ENDIS,
					            Properties.Resources.RecvDcomMessages,
					            true),
		            new BoolPropertyControl(m_rkSettings,"RecvMailslotMessages",
					            BoolType.ENDIS,
					            Properties.Resources.RecvMailslotMessages,
					            true),
		            new NumericPropertyControl(m_rkSettings,"ReadMailslotInterval",
				            Properties.Resources.ReadMailslotInterval,
				            Properties.Resources.ms,500,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"MailslotDuplicateTransportInterval",
				            Properties.Resources.MailslotDuplicateTransportInterval,
				            Properties.Resources.ms,3000,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"SmbDuplicateTransportInterval",
				            Properties.Resources.SmbDuplicateTransportInterval,
				            Properties.Resources.ms,3000,0,100000,100),
		            new NumericPropertyControl(m_rkSettings,"SmbListenTo",
				            Properties.Resources.SmbListenTo,
				            Properties.Resources.in500ms,60,0,100000,100),
                new NumericPropertyControl(m_rkSettings,"UpdateLanasInterval",
				            Properties.Resources.UpdateLanasInterval,
				            Properties.Resources.ms,180000,0,System.Int32.MaxValue,1000),
		            new NumericPropertyControl(m_rkSettings,"NbInitializationTimeout",
				            Properties.Resources.NbInitializationTimeout,
				            Properties.Resources.ms,10000,0,100000,1000)
            };

            // Both PropertiesListView.Refresh and SaveSettings cast Tag back to
            // PropertyValuePageControl[], so every child of the service node needs such an array
            // here.
            generalNode.Tag = generalControls;
            usersListNode.Tag = usersListControls;
            loggingNode.Tag = loggingControls;
            sendMsgNode.Tag = sendMsgControls;
            recvMsgNode.Tag = recvMsgControls;
            //create view for each group node
            MmcListViewDescription resultViewDescription1 = new MmcListViewDescription();
            resultViewDescription1.DisplayName = Properties.Resources.ListviewDisplayName;
            // MMC creates a PropertiesListView from this type each time the view is shown, and
            // that view reads the controls from its scope node's Tag.
            resultViewDescription1.ViewType = typeof(WinMessengerPropertiesViewSnapIn.PropertiesListView);
            // ExcludeScopeNodes keeps child scope nodes out of the list, so only the property rows
            // appear in it.
            resultViewDescription1.Options = MmcListViewOptions.ExcludeScopeNodes;

            // One description object is shared by all five group nodes; DefaultIndex 0 makes it
            // the view that opens when a node is selected.
            generalNode.ViewDescriptions.Add(resultViewDescription1);
            generalNode.ViewDescriptions.DefaultIndex = 0;
            usersListNode.ViewDescriptions.Add(resultViewDescription1);
            usersListNode.ViewDescriptions.DefaultIndex = 0;
            loggingNode.ViewDescriptions.Add(resultViewDescription1);
            loggingNode.ViewDescriptions.DefaultIndex = 0;
            sendMsgNode.ViewDescriptions.Add(resultViewDescription1);
            sendMsgNode.ViewDescriptions.DefaultIndex = 0;
            recvMsgNode.ViewDescriptions.Add(resultViewDescription1);
            recvMsgNode.ViewDescriptions.DefaultIndex = 0;

            //Specify the image list
            //To get the right image list for 24 bpp resource images we create our own
            SmallImages.TransparentColor = Color.Black;

            // Result rows use index 1 and the group nodes use index 2, so these three icons must
            // keep their positions ahead of the strip.
            SmallImages.Add(new Icon(Properties.Resources.IconLogo, 16, 16)); //0
            SmallImages.Add(new Icon(Properties.Resources.IconProperty, 16, 16)); //1
            SmallImages.Add(new Icon(Properties.Resources.IconFolder, 16, 16)); //2
            // The actions use strip images 3 to 6 when enabled, 9 to 12 when disabled, and 7 for
            // Reload in the list view.
            SmallImages.AddStrip(Properties.Resources.ImageActions); //3...12


            //Images of other sizes can be generated (optional)
            // These blank images are added after the strip, so they start at index 13 and leave 3
            // to 12 unchanged.
            SmallImages.Add(new System.Drawing.Bitmap(16, 16));
            SmallImages.Add(new System.Drawing.Bitmap(16, 16));
            SmallImages.Add(new System.Drawing.Bitmap(16, 16));
            SmallImages.Add(new System.Drawing.Bitmap(16, 16));

            //build an action
            ActionGroup actionGroup1 = new ActionGroup(Properties.Resources.ServiceActionsGroup,
				            Properties.Resources.ServiceActionsGroup,-1, Properties.Resources.ServiceActionsGroup);
            // RenderAsRegion shows the group's four actions together in the actions pane rather
            // than as a submenu entry.
            actionGroup1.RenderAsRegion = true;
            // The last argument becomes the action's Tag, and OnAction switches on exactly these
            // strings, so they must match its case labels.
            actionGroup1.Items.Add(new Microsoft.ManagementConsole.Action(Properties.Resources.StartAction,
						            Properties.Resources.StartDescription,3, "Start"));

            actionGroup1.Items.Add(new Microsoft.ManagementConsole.Action(Properties.Resources.StopAction,
						            Properties.Resources.StopDescription,4, "Stop"));

            actionGroup1.Items.Add(new Microsoft.ManagementConsole.Action(Properties.Resources.PauseAction,
						            Properties.Resources.PauseDescription,5, "Pause"));

            actionGroup1.Items.Add(new Microsoft.ManagementConsole.Action(Properties.Resources.RestartAction,
						            Properties.Resources.RestartDescription,6, "Restart"));


            // The group becomes ActionsPaneItems[0], and its items must stay in the order Start,
            // Stop, Pause, Restart because the two action-state methods fetch them by position.
            serviceNode.ActionsPaneItems.Add(actionGroup1);
            // Sets the initial enabled state and images of the four actions from the service's
            // status when the snap-in loads.
            serviceNode.UpdateScActions();
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the garbage collector chooses; it only releases
        /// the read-only key, since writing goes through a separate key in SaveSettings.
        /// </summary>
        ~WinMsgPropertiesViewSnapIn()
        {
            if (m_rkSettings != null)
            {
                m_rkSettings.Close();
            }
        }
    }

    //WM service scope node
    public class WmServiceScopeNode : ScopeNode
    {
        /// <summary>
        /// Controller for the WmService service on the local machine; OnAction and UpdateScActions
        /// both use it.
        /// </summary>
        public ServiceController m_SC;

        // How long Start and Restart wait for the service to run, as long as Windows waits for a
        // service to start. A service that stops while starting never runs, so the wait must end.
        private static readonly TimeSpan m_StartTimeout = TimeSpan.FromSeconds(30);

        public WmServiceScopeNode()
        {
            // Binds to the service by name only; the service control manager is queried when a
            // member such as Status, CanStop or Start is used.
            m_SC = new ServiceController("WmService");
        }

        /// <summary>
        /// When this node is finalized, the service handle is closed and the values from every
        /// group are written back to the registry. An exception thrown here would end the
        /// console's process, so a failed save is dropped.
        /// </summary>
        ~WmServiceScopeNode()
        {
            try
            {
                // The controller is closed before the save because SaveSettings writes only to the
                // registry and does not use it.
                m_SC.Close();
                SaveSettings();
            }
            catch (System.Exception)
            {
                ; //the console is closing, nothing to do
            }
        }

        /// <summary>
        /// Turns all four actions off and switches them to the disabled images 9 to 12. It leaves
        /// them unchanged if the actions pane does not hold the expected group of four actions.
        /// </summary>
        public void DisableScActions()
        {
            // Indexes 0 to 3 follow the order in which the constructor added the group and its
            // actions; the null checks make any other layout a silent no-op.
            ActionGroup actionGroup = ActionsPaneItems[0] as ActionGroup;
            if (actionGroup == null)
            {
                return;
            }

            Microsoft.ManagementConsole.Action StartAction = actionGroup.Items[0] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action StopAction = actionGroup.Items[1] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action PauseAction = actionGroup.Items[2] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action RestartAction = actionGroup.Items[3] as Microsoft.ManagementConsole.Action;

            if (StartAction == null || StopAction == null || PauseAction == null || RestartAction == null)
            {
                return;
            }

            StartAction.Enabled = false; StartAction.ImageIndex = 9;
            StopAction.Enabled = false; StopAction.ImageIndex = 10;
            PauseAction.Enabled = false; PauseAction.ImageIndex = 11;
            RestartAction.Enabled = false; RestartAction.ImageIndex = 12;
        }

        /// <summary>
        /// Sets each action's Enabled flag and image from the current service status, treating a
        /// pending state like the state it leads to. For example, Paused or PausePending turns on
        /// Start, Stop and Restart and turns off Pause. Stopped or StopPending leaves only Start
        /// on.
        /// </summary>
        public void UpdateScActions()
        {
            ActionGroup actionGroup = ActionsPaneItems[0] as ActionGroup;
            if (actionGroup == null)
            {
                return;
            }

            Microsoft.ManagementConsole.Action StartAction = actionGroup.Items[0] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action StopAction = actionGroup.Items[1] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action PauseAction = actionGroup.Items[2] as Microsoft.ManagementConsole.Action;
            Microsoft.ManagementConsole.Action RestartAction = actionGroup.Items[3] as Microsoft.ManagementConsole.Action;

            if (StartAction == null || StopAction == null || PauseAction == null || RestartAction == null)
            {
                return;
            }

            // All seven ServiceControllerStatus values are covered by the three case groups, so
            // every status leaves the four actions in a defined state.
            switch (m_SC.Status)
            {
                case ServiceControllerStatus.Paused:
                case ServiceControllerStatus.PausePending:
            		    StartAction.Enabled = true; StartAction.ImageIndex = 3;
            		    StopAction.Enabled = true; StopAction.ImageIndex = 4;
            		    PauseAction.Enabled = false; PauseAction.ImageIndex = 11;
            		    RestartAction.Enabled = true; RestartAction.ImageIndex = 6;
                    break;
                case ServiceControllerStatus.Running:
                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
            		    StartAction.Enabled = false; StartAction.ImageIndex = 9;
            		    StopAction.Enabled = true; StopAction.ImageIndex = 4;
            		    PauseAction.Enabled = true; PauseAction.ImageIndex = 5;
            		    RestartAction.Enabled = true; RestartAction.ImageIndex = 6;
                    break;
                case ServiceControllerStatus.Stopped:
                case ServiceControllerStatus.StopPending:
                   	StartAction.Enabled = true; StartAction.ImageIndex = 3;
            		    StopAction.Enabled = false; StopAction.ImageIndex = 10;
            		    PauseAction.Enabled = false; PauseAction.ImageIndex = 11;
            		    RestartAction.Enabled = false; RestartAction.ImageIndex = 12;
                    break;
            }
        }

        /// <summary>
        /// Opens the Parameters key for writing, creating it if it is absent, and lets each control
        /// in every group write its own value through that key.
        /// </summary>
        public void SaveSettings()
        {
            //Create or open key
            RegistryKey rkSettings = Registry.LocalMachine
                .CreateSubKey(@"SYSTEM\CurrentControlSet\Services\WmService\Parameters",RegistryKeyPermissionCheck.ReadWriteSubTree);

            //Save parameters
            if (rkSettings != null)
            {
                try
                {
                    // Walks the group nodes in the order they were added, and within each node the
                    // controls in array order.
                    foreach (ScopeNode node in Children)
                    {
                        PropertyValuePageControl[] controls = node.Tag as PropertyValuePageControl[];
                        foreach (PropertyValuePageControl control in controls)
                        {
                            control.SaveValue(rkSettings);
                        }
                    }
                }
                finally
                {
                    // The key is closed even when a control's SaveValue throws; that exception
                    // still goes on to the caller.
                    rkSettings.Close();
                }
            }
        }

        /// <summary>
        /// Handles the four service actions by their Tag strings. Each branch blocks until the
        /// service reaches the target state, and the finally block restores the actions to match
        /// whatever state results.
        /// </summary>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            // All four actions are greyed out first, because every branch below blocks in
            // WaitForStatus. UpdateScActions turns them back on to match the final status, also
            // when an action fails.
            DisableScActions();
            try
            {
                // The Tag strings were set in the snap-in constructor; a tag that matches no case
                // just falls through to UpdateScActions.
                switch ((string)action.Tag)
                {
                    case "Restart":
                        // Restart stops the service only if it reports it can stop, and that wait
                        // has no timeout. Settings are saved before the start so the service
                        // starts with the edited values, and the start wait is bounded by
                        // m_StartTimeout.
                        if (m_SC.CanStop == true)
                        {
                            m_SC.Stop();
                            m_SC.WaitForStatus(ServiceControllerStatus.Stopped);
                        }
                        SaveSettings();
                        m_SC.Start();
                        m_SC.WaitForStatus(ServiceControllerStatus.Running, m_StartTimeout);
                        break;
                    case "Start":
                        // If saving, starting, continuing or waiting throws, the catch stops the
                        // service when it can, so a start that did not reach Running within the
                        // timeout does not leave it half started. The exception itself is not
                        // passed on.
                        try 
                        { 
                            SaveSettings();
                            // Start stays enabled while the service is paused, and then continues it.
                            if (m_SC.Status == ServiceControllerStatus.Paused)
                                m_SC.Continue();
                            else
                                m_SC.Start();
                            m_SC.WaitForStatus(ServiceControllerStatus.Running, m_StartTimeout);
                        }
                        catch (System.Exception)
                        {
                            // CanStop is checked because Stop throws on a service that does not
                            // accept a stop request in its current state.
                            if (m_SC.CanStop == true)
                            {
                                m_SC.Stop();
                                m_SC.WaitForStatus(ServiceControllerStatus.Stopped);
                            }
                        }
                        break;
                    case "Stop":
                        // When CanStop is false nothing is sent, and UpdateScActions simply
                        // restores the buttons for the unchanged status.
                        if (m_SC.CanStop == true)
                        {
                            m_SC.Stop();
                            m_SC.WaitForStatus(ServiceControllerStatus.Stopped);
                        }
                        break;
                    case "Pause":
                        // A service that does not support pause and continue is left as it is; the
                        // action only re-enables the buttons.
                        if (m_SC.CanPauseAndContinue == true)
                        {
                            m_SC.Pause();
                            m_SC.WaitForStatus(ServiceControllerStatus.Paused);
                        }
                        break;
                }
            }
            finally
            {
                UpdateScActions();
            }
            // The base handler is called after the service work and the button refresh have
            // finished.
            base.OnAction(action, status);
        }
    }

    //List view
    public class PropertiesListView : MmcListView
    {
        public PropertiesListView() { }

        /// <summary>
        /// Column 0 already exists in the base list view, so it is renamed and widened, and a
        /// second column is added to hold each property's value.
        /// </summary>
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            base.Columns[0].Title = Properties.Resources.PropertyNameColumnTitle;
            base.Columns[0].SetWidth(300);
            base.Columns.Add(new MmcListViewColumn(Properties.Resources.ValueColumnTitle, 200));
            // The rows are filled before the Reload action is added, so the list is populated as
            // soon as the view opens.
            Refresh();

            // Image 7 comes from the action strip, and the Tag "Reload" is the string OnAction
            // below matches.
            base.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Properties.Resources.ReloadAction,
				            Properties.Resources.ReloadDescription,7, "Reload"));
        }

        /// <summary>
        /// Only Reload is handled; any other action tag reaching this view is ignored.
        /// </summary>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            switch ((string)action.Tag)
            {
                case "Reload":
                    Refresh();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds all rows from the controls stored in the owning scope node's Tag. Each row
        /// shows the control's display name and the text from GetControlValue, and keeps the
        /// control itself in its Tag for the property page.
        /// </summary>
        protected void Refresh()
        {
            try
            {
                PropertyValuePageControl[] properties = ScopeNode.Tag as PropertyValuePageControl[];

                // Clearing first keeps Reload from duplicating rows; if an exception is thrown
                // later, the list keeps only the rows added before it.
                base.ResultNodes.Clear();
                foreach (PropertyValuePageControl control in properties)
                {
                    ResultNode resultnode1 = new ResultNode();
                    // Index 1 is the property icon added second to SmallImages in the snap-in
                    // constructor.
                    resultnode1.ImageIndex = 1;
                    resultnode1.DisplayName = control.GetDisplayName();
                    resultnode1.SubItemDisplayNames.Add(control.GetControlValue());
                    resultnode1.Tag = control;
                    base.ResultNodes.Add(resultnode1);
                }
            }
            catch (System.Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Publishes the selection to MMC and enables only the Properties verb. Choosing it makes
        /// MMC call OnAddPropertyPages for the selected row.
        /// </summary>
        protected override void OnSelectionChanged(SyncStatus status)
        {
            int selCount = SelectedNodes.Count;

            if (selCount == 0)
            {
                // With nothing selected, both the selection data and its actions are cleared, so
                // no verb stays enabled for a row that is gone.
                SelectionData.Clear();
                SelectionData.ActionsPaneItems.Clear();
                return;
            }

            // Only the first selected node is passed; the second argument tells MMC whether
            // several rows are selected.
            SelectionData.Update(SelectedNodes[0], (selCount > 1), null, null);

            // Clear list of task items
            SelectionData.ActionsPaneItems.Clear();

            SelectionData.EnabledStandardVerbs = StandardVerbs.Properties;
        }

        /// <summary>
        /// Builds the property page for the first selected row from the control Refresh stored in
        /// that row's Tag. It throws when nothing is selected or the row has no control.
        /// </summary>
        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            if (SelectedNodes.Count == 0)
            {
                throw new System.Exception("there should be at least one selection");
            }

            if (SelectedNodes[0].Tag == null)
            {
                throw new System.Exception("there is no property page control for this item");
            }

            // The as cast yields null when the Tag is not a UserControl, and that null is passed
            // on to PropertyPropertyPage.
            UserControl pageControl = SelectedNodes[0].Tag as UserControl;

            propertyPageCollection.Add(new PropertyPropertyPage(pageControl));
        }
    }

    //Custom enums
    public enum BoolType
    {
        /// <summary>
        /// Each BoolPropertyControl in the snap-in constructor is given one of these two values;
        /// what each value changes is decided inside BoolPropertyControl.
        /// </summary>
        YESNO,
        ENDIS
    }
}
