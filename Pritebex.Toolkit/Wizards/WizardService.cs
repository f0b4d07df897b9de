/*
 * Runs a wizard inside a single window. Pages are registered by type and looked up by id, created
 * by a factory, and shown as the window's content. A stack of contexts serves as the back journal.
 * WizardTo pushes a new page on top of the journal, GoTo clears the journal once the current page
 * has exited, and the GoBack command steps back one entry. Leaving a page asks its view model,
 * first as IWizardAware and then as IWizard, whether it may leave; entering calls the same hooks
 * before the page becomes content. The window is created lazily, released on Closed, and closed
 * whenever a navigation leaves it without content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Pritebex.Toolkit.Controls;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Wizards
{
    public class WizardService : IWizardService
    {
        /// <summary>
        /// The factory that can create a wizard window.
        /// </summary>
        private readonly Func<WizardWindow> _wizardWindowCreator;
        /// <summary>
        /// Created on first use by GetWizardWindow and reset to null in WizardWindow_Closed.
        /// </summary>
        private WizardWindow _wizardWindow;

        public static WizardService Create()
        {
            // The default window is owned by the application's active window, so its pages are
            // shown with ShowDialog.
            return new WizardService(CreateDefaultWizardWindow);
        }

        public static WizardService Create(double wizardWindowWidth, double wizardWindowHeight)
        {
            return new WizardService(() => CreateFixedDefaultWizardWindow<WizardWindow>(wizardWindowWidth, wizardWindowHeight));
        }

        public static WizardService Create<T>(double wizardWindowWidth, double wizardWindowHeight) where T : WizardWindow, new()
        {
            return new WizardService(() => CreateFixedDefaultWizardWindow<T>(wizardWindowWidth, wizardWindowHeight));
        }

        public static WizardService Create(Func<WizardWindow> wizardWindowCreator)
        {
            return new WizardService(wizardWindowCreator);
        }

        /// <summary>
        /// Page factories keyed by page id; registering a second page with the same id makes
        /// KeyedCollection.Add throw ArgumentException.
        /// </summary>
        private readonly WizardPageFactroyCollection _registry = new WizardPageFactroyCollection();

        /// <summary>
        /// The stack that contains the wizard data, for both forward navigation and back navigation.
        /// </summary>
        private readonly Stack<WizardContext> _wizardJournal = new Stack<WizardContext>();

        private WizardService(Func<WizardWindow> wizardWindowCreator)
        {
            if(wizardWindowCreator == null)
            {
                throw new ArgumentNullException("wizardWindowCreator");
            }
            _wizardWindowCreator = wizardWindowCreator;
        }

        /// <summary>
        /// T is either a view type carrying WizardPageDefinitionAttribute or a view model type
        /// carrying WizardRegistrationAttribute; its metadata is read once, here.
        /// </summary>
        public void RegisterPage<T>()
        {
            var metadata = CreateWizardPageMetadata(typeof(T));
            var factory = new Factory<FrameworkElement, WizardPageMetadata>(args => CreateWizardPageFromMetadata(args), metadata);
            _registry.Add(factory);
        }

        public void WizardTo(string id, object state)
        {
            var wizardContext = new WizardContext(id, state);
            // The exit result is not checked here; the new page is entered and its context pushed
            // above the current one, so Back can return to it.
            ExitCurrentWizardPage(wizardContext, WizardExitMethod.WizardTo);
            // A null or empty id only exits the current page; VerifyWizardWindow then closes the
            // now empty window, which ends the wizard.
            if (!string.IsNullOrEmpty(id))
            {
                EnterNewWizardPage(wizardContext, WizardEnterMethod.WizardTo);
            }

            VerifyWizardWindow();
        }

        public void WizardTo(string id)
        {
            WizardTo(id, null);
        }

        public void GoTo(string id, object state)
        {
            var wizardContext = new WizardContext(id, state);
            var res = ExitCurrentWizardPage(wizardContext, WizardExitMethod.GoTo);
            // Only a completed exit (true) clears the journal. On null (no page shown) or false
            // (veto), the journal stays, and the new page is pushed on top.
            if ((res ?? false))
            {
                ClearWizardJournal();
            }
            

            if (!string.IsNullOrEmpty(id))
            {
                EnterNewWizardPage(wizardContext, WizardEnterMethod.GoTo);
            }

            VerifyWizardWindow();
        }

        public void GoTo(string id)
        {
            GoTo(id, null);
        }

        /// <summary>
        /// Brings the wizard window, if shown, to the front, restoring it when minimized.
        /// </summary>
        public void Activate()
        {
            if (_wizardWindow != null)
            {
                if (_wizardWindow.WindowState == WindowState.Minimized)
                {
                    _wizardWindow.WindowState = WindowState.Normal;
                }
                _wizardWindow.ForceActivate();
            }
        }

        public WizardContext CurrentWizardContext
        {
            get
            {
                // The top of the journal is the page currently shown.
                return _wizardJournal.Count > 0 ? _wizardJournal.Peek() : null;
            }
        }

        public string CurrentPageId
        {
            get
            {
                var wizardContext = CurrentWizardContext;
                return wizardContext != null ? wizardContext.PageId : null;
            }
        }

        /// <summary>
        /// Returns null with no page shown, false when the page's view model vetoes leaving, and
        /// true after removing the page from the window, or when WizardTo with a null or empty id
        /// already removed it, so the close that follows clears the journal.
        /// </summary>
        private bool? ExitCurrentWizardPage(WizardContext wizardContext, WizardExitMethod exitMethod)
        {
            // An empty journal means no page is shown; returning null keeps this case apart from a
            // veto (false).
            if (_wizardJournal.Count == 0)
            {
                return null;
            }

            FrameworkElement page = null;
            
            // Relies on the window existing whenever the journal is non-empty.
            page = (FrameworkElement)_wizardWindow.Content;
            if (page == null)
            {
                // Content is already null when WizardTo or GoTo with an empty id removed the page,
                // or when VerifyWizardWindow's close follows that.
                return true;
            }
            
            var wizardAware = page.DataContext as IWizardAware;
            if (wizardAware != null && !wizardAware.OnWizardFrom(wizardContext))
            {
                return false;
            }

            var wizard = page.DataContext as IWizard;
            if (wizard != null && !wizard.OnWizardExiting(this, exitMethod))
            {
                return false;
            }

            // Clearing the content is what lets VerifyWizardWindow recognise that the wizard has
            // ended.
            _wizardWindow.Content = null;

            return true;
        }

        private void EnterNewWizardPage(WizardContext wizardContext, WizardEnterMethod enterMethod)
        {
            // The page is loaded before the journal is touched, so an unknown id throws before any
            // entry is pushed.
            var page = LoadWizardPage(wizardContext.PageId);
            AddWizardJournalEntry(wizardContext);
            ShowWizardPage(page, wizardContext, enterMethod);
        }

        private void ShowWizardPage(FrameworkElement page, WizardContext wizardContext, WizardEnterMethod enterMethod)
        {
            // The window is created when the first page is shown.
            var window = GetWizardWindow();

            //Call BE-UI before load page UI
            var wizardAware = page.DataContext as IWizardAware;
            // The view model hooks run before the page is set as content.
            if (wizardAware != null)
            {
                wizardAware.OnWizardTo(wizardContext);
            }

            var wizard = page.DataContext as IWizard;
            if (wizard != null)
            {
                wizard.OnWizardEnter(this, enterMethod, wizardContext.State);
            }

            window.Content = page;

            if (page != null)
            {
                window.FlowDirection = page.FlowDirection;
            }

            // An owned window is shown with ShowDialog only once, while it is neither visible nor
            // active; that call blocks until the window closes, and later pages only replace the
            // content of the open dialog. A window without an owner is shown and activated on
            // every page.
            if (window.Owner != null)
            {
                if (!window.IsActive && !window.IsVisible)
                {
                    window.ShowDialog();
                }
            }
            else
            {
                window.Show();
                window.Activate();
            }
        }

        private void WizardGoBack(object parameter)
        {
            var res = ExitCurrentWizardPage(null, WizardExitMethod.GoBack);
            if ((res ?? false))
            {
                // The first pop drops the current context, and the second takes the previous one,
                // which EnterNewWizardPage pushes back. Journal [A, B, C] with C on top becomes
                // [A, B], with B shown.
                PopupWizardJournalEntry();
                EnterNewWizardPage(PopupWizardJournalEntry(), WizardEnterMethod.GoBack);
            }
        }

        private bool CanWizardGoBack(object parameter)
        {
            // Back needs at least two entries: the current page and one to return to.
            return _wizardJournal.Count > 1;
        }

        private void RaiseWizardCanExecuteGoBackChanged()
        {
            if (_wizardWindow != null)
            {
                // The cast relies on GoBackCommand being the DelegateCommand<object> set in
                // GetWizardWindow.
                var delegateCommand = (DelegateCommand<object>)_wizardWindow.GoBackCommand;
                delegateCommand.RaiseCanExecuteChanged();
            }
        }

        private void AddWizardJournalEntry(WizardContext wizardContext)
        {
            _wizardJournal.Push(wizardContext);
            RaiseWizardCanExecuteGoBackChanged();
        }

        private WizardContext PopupWizardJournalEntry()
        {
            var wizardContext = _wizardJournal.Pop();
            RaiseWizardCanExecuteGoBackChanged();
            return wizardContext;
        }

        private void ClearWizardJournal()
        {
            _wizardJournal.Clear();
            RaiseWizardCanExecuteGoBackChanged();
        }

        private static WizardWindow CreateDefaultWizardWindow()
        {
            return new WizardWindow
                   {
                       Owner = Application.Current.GetActiveWindow()
                   };
        }

        private static T CreateFixedDefaultWizardWindow<T>(double width, double height) where T: WizardWindow, new()
        {
            var window = new T
                         {
                             Width = width, 
                             Height = height,
                             Owner = Application.Current.GetActiveWindow(),
                             WindowStartupLocation = WindowStartupLocation.CenterOwner
                         };
            return window;
        }

        private Window GetWizardWindow()
        {
            if (_wizardWindow != null)
            {
                return _wizardWindow;
            }

            // The creator runs once per window lifetime; the handlers attached here are removed in
            // WizardWindow_Closed.
            _wizardWindow = _wizardWindowCreator.Invoke();
            _wizardWindow.GoBackCommand = new DelegateCommand<object>(WizardGoBack, CanWizardGoBack);
            _wizardWindow.Closing += WizardWindow_Closing;
            _wizardWindow.Closed += WizardWindow_Closed;

            return _wizardWindow;
        }

        private void VerifyWizardWindow()
        {
            //If no content in the wizard window, close it.
            //In case of WizardTo(string, object) / GoTo(string, object) a null content is called to end previous wizard
            if (_wizardWindow != null && _wizardWindow.Content == null)
            {
                // Close raises Closing, where ExitCurrentWizardPage returns true because the
                // content is null, so the journal is cleared.
                _wizardWindow.Close();
            }
        }

        private void WizardWindow_Closing(object sender, CancelEventArgs e)
        {
            // A close from the title bar also asks the page: a veto (false) cancels the close,
            // while null (empty journal) lets it go through without clearing anything.
            var res = ExitCurrentWizardPage(null, WizardExitMethod.Close);
            if ((res ?? false))
            {
                ClearWizardJournal();
            }
            else if (!(res ?? true))
            {
                e.Cancel = true;
            }
        }

        private void WizardWindow_Closed(object sender, EventArgs e)
        {
            // After this, the next navigation builds a fresh window through the creator.
            _wizardWindow.Closing -= WizardWindow_Closing;
            _wizardWindow.Closed -= WizardWindow_Closed;

            _wizardWindow.GoBackCommand = null;
            _wizardWindow = null;

            ExperimentalGC.Collect();
        }

        public FrameworkElement LoadWizardPage(string pageId)
        {
            // An unregistered id makes the KeyedCollection indexer throw KeyNotFoundException.
            var factory = _registry[pageId];
            return factory.GetOrCreate(factory.Metadata.CacheMode);
        }

        private static WizardPageMetadata CreateWizardPageMetadata(Type viewType)
        {
            // A view model registered with WizardRegistrationAttribute names its view.
            var registrations = viewType.GetCustomAttributes(typeof(WizardRegistrationAttribute), false);
            // WizardRegistrationAttribute takes precedence over the page definition attribute, and
            // only the first attribute found is used.
            if (registrations.Length > 0)
            {
                var registration = (WizardRegistrationAttribute)registrations[0];
                return new WizardPageMetadata(registration.Id, registration.ViewType, viewType, registration.CacheMode);
            }

            // If the type has neither attribute, indexing the empty array throws
            // IndexOutOfRangeException, which surfaces in RegisterPage.
            var attribute = (IWizardPageDefinition)viewType.GetCustomAttributes(typeof(WizardPageDefinitionAttribute), false)[0];
            return new WizardPageMetadata(attribute.Id, viewType, attribute.ViewModelType, attribute.CacheMode);
        }

        private FrameworkElement CreateWizardPageFromMetadata(WizardPageMetadata metadata)
        {
            var view = (FrameworkElement)Activator.CreateInstance(metadata.ViewType);

            var viewModelType = metadata.ViewModelType;
            if (viewModelType != null)
            {
                object viewModel = null;

                // A view model constructor taking IWizardService receives this service; otherwise
                // the parameterless constructor is used.
                var viewModelCtor = viewModelType.GetConstructor(new Type[] {typeof(IWizardService)});
                if (viewModelCtor != null)
                {
                    viewModel = viewModelCtor.Invoke(new object[] { this });
                }
                else
                {
                    viewModel = Activator.CreateInstance(metadata.ViewModelType);
                }
                
                view.DataContext = viewModel;
            }

            return view;
        }

        private sealed class WizardPageFactroyCollection : KeyedCollection<string, Factory<FrameworkElement, WizardPageMetadata>>
        {
            protected override string GetKeyForItem(Factory<FrameworkElement, WizardPageMetadata> item)
            {
                if(item == null)
                {
                    throw new ArgumentNullException("item");
                }
                // The key is the page id taken from the factory's metadata.
                return item.Metadata.Id;
            }
        }

        private sealed class WizardPageMetadata
        {
            private readonly string _id;
            private readonly FactoryCacheMode _cacheMode;
            private readonly Type _viewType;
            private readonly Type _viewModelType;

            public WizardPageMetadata(string id, Type viewType, Type viewModelType, string cacheMode)
            {
                _id = id;
                // A null cache mode means None; any other value must name a FactoryCacheMode
                // member exactly, because Enum.Parse is case-sensitive here and throws
                // ArgumentException otherwise.
                _cacheMode = cacheMode == null ? FactoryCacheMode.None : (FactoryCacheMode)Enum.Parse(typeof(FactoryCacheMode), cacheMode);
                _viewType = viewType;
                _viewModelType = viewModelType;
            }

            public string Id
            {
                get { return _id; }
            }

            public FactoryCacheMode CacheMode
            {
                get { return _cacheMode; }
            }

            public Type ViewType
            {
                get { return _viewType; }
            }

            public Type ViewModelType
            {
                get { return _viewModelType; }
            }
        }
    }
}
