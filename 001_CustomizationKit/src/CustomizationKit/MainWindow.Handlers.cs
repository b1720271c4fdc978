/*
 * Subscribes the main window's handlers to its window, command, menu, ribbon and navigation-tree
 * events in one method. The handler bodies live in other parts of this partial class; this method
 * only attaches them. Several controls share one handler, so the File menu and the ribbon run the
 * same export and reset logic.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CustomizationKit
{
    /// <summary>
    /// Partial class that connects the main window's controls to their event handlers.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Each call adds another subscription to every event listed, so calling it twice would
        /// make each handler run twice per event.
        /// </summary>
        private void ConnectLayoutEvents()
        {
            // Window events
            xMainRibbonWindow.Loaded += new RoutedEventHandler(xMainRibbonWindow_Loaded);
            xMainRibbonWindow.Closed += new EventHandler(xMainRibbonWindow_Closed);
            // Drag events are raised only where AllowDrop is enabled; DragOver repeats throughout
            // a drag, while DragEnter and DragLeave fire as the pointer crosses the window's edge.
            xMainRibbonWindow.DragEnter += new DragEventHandler(xMainRibbonWindow_DragEnter);
            // The WPF Drop event is routed to the handler named DragDrop.
            xMainRibbonWindow.Drop += new DragEventHandler(xMainRibbonWindow_DragDrop);
            xMainRibbonWindow.DragLeave += new DragEventHandler(xMainRibbonWindow_DragLeave);
            xMainRibbonWindow.DragOver += new DragEventHandler(xMainRibbonWindow_DragOver);

            // Open package command (Ctrl+O)
            CommandBinding openPackageBinding = new CommandBinding(CustomCommands.OpenPackage);
            // CanExecute decides whether Ctrl+O is enabled, and Executed runs only when it reports
            // true.
            openPackageBinding.CanExecute += new CanExecuteRoutedEventHandler(OpenPackage_CanExecute);
            openPackageBinding.Executed += new ExecutedRoutedEventHandler(OpenPackage_Executed);
            // Binding on the window lets the command be found as it routes up from whichever
            // element inside the window has focus.
            xMainRibbonWindow.CommandBindings.Add(openPackageBinding);

            // File menu
            FileButton.Click += new RoutedEventHandler(FileButton_Click);
            // This item calls the click handler directly rather than invoking the command, so
            // OpenPackage_CanExecute does not gate it.
            FileMenu_Open.Click += new RoutedEventHandler(RibbonButtonOpenPackage_Click);
            // The export and reset handlers are shared with the ribbon buttons below, so a change
            // to either handler affects both entry points.
            FileMenu_Publish.Click += new RoutedEventHandler(RibbonButtonExportPackage_Click);
            FileMenu_Close.Click += new RoutedEventHandler(RibbonButtonClosePackage_Click);
            FileMenu_Reset.Click += new RoutedEventHandler(RibbonButtonResetDefault_Click);
            FileMenu_Exit.Click += new RoutedEventHandler(RibbonButtonCloseApp_Click);

            // Ribbon buttons
            ribbonButtonExportToMedia.Click += new RoutedEventHandler(RibbonButtonExportPackage_Click);
            ribbonButtonResetDefault.Click += new RoutedEventHandler(RibbonButtonResetDefault_Click);
            ribbonButtonCollectSetting.Click += new RoutedEventHandler(ribbonButtonCollectSetting_Click);
            ribbonButtonLoadTransform.Click += new RoutedEventHandler(RibbonButtonLoadTransform_Click);
            ribbonButtonGenerateTransform.Click += new RoutedEventHandler(RibbonButtonCreateTransform_Click);
            ribbonButtonApplyTrnWizard.Click += new RoutedEventHandler(ribbonButtonApplyTrnWizard_Click);
            ribbonButtonOpenAIService.Click += new RoutedEventHandler(ribbonButtonOpenAIService_Click);
            RibbonButtonHelp.Click += new RoutedEventHandler(RibbonButtonHelp_Click);
            RibbonButtonAbout.Click += new RoutedEventHandler(RibbonButtonAbout_Click);

            // Navigation tree
            treeViewNavigation.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(treeViewNavigation_SelectedItemChanged);
            // Selected bubbles up through parent items, so a handler on an item with children also
            // runs when a child is selected unless the event is marked handled; the tree's
            // SelectedItemChanged fires as well.
            treeViewItemWelcome.Selected += new RoutedEventHandler(treeViewItemWelcome_Selected);
            treeViewItemPersonalization.Selected += new RoutedEventHandler(treeViewItemPersonalization_Selected);
            treeViewItemLicensing.Selected += new RoutedEventHandler(treeViewItemLicensing_Selected);
            treeViewItemGeneral.Selected += new RoutedEventHandler(treeViewItemGeneral_Selected);
            treeViewItemApplication_Integration.Selected += new RoutedEventHandler(treeViewItemApplication_Integration_Selected);
            treeViewItemConnectors.Selected += new RoutedEventHandler(treeViewItemConnectors_Selected);
            treeViewItemDocument_Processing.Selected += new RoutedEventHandler(treeViewItemDocument_Processing_Selected);
            treeViewItemLanguages.Selected += new RoutedEventHandler(treeViewItemLanguages_Selected);
            treeViewItemAppOptions.Selected += new RoutedEventHandler(treeViewItemAppOptions_Selected);
            treeViewItemUpgradeBehaviour.Selected += new RoutedEventHandler(treeViewItemUpgradeBehaviour_Selected);
            treeViewItemAddExtraApp.Selected += new RoutedEventHandler(treeViewItemAddExtraApp_Selected);
            treeViewItemSettingImport.Selected += new RoutedEventHandler(treeViewItemSettingImport_Selected);
        }
    }
}
