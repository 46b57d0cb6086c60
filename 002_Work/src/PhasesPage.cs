/*
 * Builds the whole project selection screen in code: a header with the selected resource and a
 * search box, two lists sharing one grid row, and manual-entry and timer buttons. A
 * PhasesPageViewBinder then becomes the BindingContext, so every binding resolves against it.
 * Event handlers forward selections, searches and clicks to the binder. While the page is visible,
 * a timer calls the binder's ConnectivityTransformation every ten seconds.
 */
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Work.Models;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhasesPage : ContentPage
    {
        #region Attributes

        private PhasesPageViewBinder _viewBinder;
        private bool _IsTimerActive;
        /// <summary>
        /// Incremented on every OnAppearing; each timer captures its own value and stops once a
        /// newer one exists.
        /// </summary>
        private int _timerGeneration;
        private WorkTypeEnum _workType;
        private ListView ProcessingProjectList;
        private ListView ProjectList;
        #endregion

        #region Constructor

        public PhasesPage(WorkTypeEnum workType)
        {
            InitializeComponent();
            _workType = workType;
            _viewBinder = new PhasesPageViewBinder(this, workType);
            BindingContext = _viewBinder;
        }

        /// <summary>
        /// Both lists sit in row 1 of the main grid, and only the one whose bound flag, IsScan or
        /// IsTimeTracker, is true shows. The button grid in row 2 is also bound to IsTimeTracker,
        /// so scan mode shows neither button.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromRgb(65, 103, 225);
            NavigationPage.SetHasNavigationBar(this, false);

            var templateView = new ContentView();
            templateView.SetDynamicResource(TemplatedView.ControlTemplateProperty, "HomePageTemplate");

            var pageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15, 10, 15, 0)
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header: selected resource, divider and search bar
            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerLayout, 0);

            var resourceLabel = new Label
            {
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            resourceLabel.SetBinding(Label.TextProperty, "SelectedResourceText");
            headerLayout.Children.Add(resourceLabel);

            headerLayout.Children.Add(new StackLayout
            {
                HeightRequest = 2,
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0)
            });

            var searchBar = new SearchBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                CancelButtonColor = Color.White,
                Placeholder = "Ricerca commessa..."
            };
            Grid.SetRow(searchBar, 0);
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            headerLayout.Children.Add(searchBar);

            mainGrid.Children.Add(headerLayout);

            // Projects in progress
            var processingFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(processingFrame, 1);
            processingFrame.SetBinding(VisualElement.IsVisibleProperty, "IsScan");

            var processingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            processingLayout.Children.Add(CreateTitleLabel());

            ProcessingProjectList = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.Single
            };
            ProcessingProjectList.SetBinding(ListView.ItemsSourceProperty, "ProcessingProjectsList");
            ProcessingProjectList.ItemSelected += ProcessingProjectList_ItemSelected;
            ProcessingProjectList.ItemTemplate = new DataTemplate(typeof(ProcessingProjectCell));
            processingLayout.Children.Add(ProcessingProjectList);

            processingFrame.Content = processingLayout;
            mainGrid.Children.Add(processingFrame);

            // Available projects
            var projectsFrame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(projectsFrame, 1);
            projectsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsTimeTracker");

            var projectsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            projectsLayout.Children.Add(CreateTitleLabel());

            ProjectList = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.Single
            };
            ProjectList.SetBinding(ListView.ItemsSourceProperty, "ProjectsList");
            ProjectList.ItemSelected += ProjectList_ItemSelected;
            ProjectList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            projectsLayout.Children.Add(ProjectList);

            projectsFrame.Content = projectsLayout;
            mainGrid.Children.Add(projectsFrame);

            // Action buttons
            var actionsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(actionsGrid, 2);
            Grid.SetColumn(actionsGrid, 0);
            actionsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsTimeTracker");
            actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(12) });
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var divider = new StackLayout
            {
                HeightRequest = 2,
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5, 0, 5),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(divider, 0);
            Grid.SetColumn(divider, 0);
            Grid.SetColumnSpan(divider, 2);
            actionsGrid.Children.Add(divider);

            Button manualButton = new OnIdiom<Button>
            {
                Phone = CreateActionButton("INSERIMENTO MANUALE", 0, NamedSize.Medium, ManualButton_Clicked, "IsManualInsertActive"),
                Desktop = CreateActionButton("INSERIMENTO MANUALE", 0, NamedSize.Large, ManualButton_Clicked, "IsManualInsertActive"),
                Default = CreateActionButton("INSERIMENTO MANUALE", 0, NamedSize.Large, ManualButton_Clicked, "IsManualInsertActive")
            };
            actionsGrid.Children.Add(manualButton);

            Button timerButton = new OnIdiom<Button>
            {
                Phone = CreateActionButton("TIMER", 1, NamedSize.Medium, TimerButton_Clicked, "IsProjectSelected"),
                Desktop = CreateActionButton("TIMER", 1, NamedSize.Large, TimerButton_Clicked, "IsProjectSelected"),
                Default = CreateActionButton("TIMER", 1, NamedSize.Large, TimerButton_Clicked, "IsProjectSelected")
            };
            actionsGrid.Children.Add(timerButton);

            mainGrid.Children.Add(actionsGrid);

            pageLayout.Children.Add(mainGrid);
            pageLayout.Children.Add(new FooterView());

            templateView.Content = pageLayout;
            Content = templateView;
        }

        private Label CreateTitleLabel()
        {
            var label = new Label
            {
                Text = "Seleziona commessa:",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };
            // Both lists use this title, so it appears only when IsTimeTracker is true, including
            // above the processing list.
            label.SetBinding(VisualElement.IsVisibleProperty, "IsTimeTracker");
            return label;
        }

        private Button CreateActionButton(string text, int column, NamedSize fontSize, EventHandler clicked, string enabledPath)
        {
            var button = new Button
            {
                Text = text,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(fontSize, typeof(Button))
            };
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, column);
            button.Clicked += clicked;
            // Enabled state follows the given binder property; for example, the timer button stays
            // disabled until IsProjectSelected is true.
            button.SetBinding(VisualElement.IsEnabledProperty, enabledPath);
            return button;
        }
        #endregion

        #region Events

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_viewBinder.IsScan)
            {
                // Scan mode resets on every appearance: the session's selected project and scans
                // are cleared and the search filter is removed.
                SessionManager.Instance.SelectedProjectDetail = null;
                SessionManager.Instance.SelectedProjectScans.Clear();
                // Clearing the selection raises ItemSelected with a null item, which the handler
                // ignores, and lets the same project be tapped again.
                ProcessingProjectList.SelectedItem = null;
                _viewBinder.FilterSearch(null);
            }

            // Each appearance starts a new timer. If the page reappears within 10 seconds of
            // disappearing, the old timer sees a newer generation and stops at its next tick.
            _IsTimerActive = true;
            var generation = ++_timerGeneration;
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // Acts as an if: returning true schedules the next tick, while returning false
                // ends this timer.
                while (_IsTimerActive && generation == _timerGeneration)
                {
                    _viewBinder.ConnectivityTransformation();
                    return true;
                }
                return false;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _IsTimerActive = false;
        }

        void PrevButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoBack();
        }

        void ManualButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoToManualWorkPage();
        }

        void TimerButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoToTimerWorkPage();
        }
        void ProjectList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            ProjectModel model = (ProjectModel)e.SelectedItem;
            _viewBinder.SetSelectedProject(model);
        }

        void ProcessingProjectList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            ProcessingProjectDetailModel model = (ProcessingProjectDetailModel)e.SelectedItem;
            _viewBinder.SetSelectedProject(model);
            // A tap in the processing list navigates at once, while the project list only records
            // the selection and waits for a button.
            _viewBinder.GotoScanWorkPage();
        }

        public void UpdateListPosition(ProjectModel model)
        {
            // On WPF the scroll is skipped, whereas ScrollFirst below scrolls on every platform.
            if (!WPFControl.IsWPF) ProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        public void UpdateListPosition(ProcessingProjectDetailModel model)
        {
            if (!WPFControl.IsWPF) ProcessingProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        public void ScrollFirst(ProjectModel model)
        {
            ProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            // An empty or untouched search box is passed on as null, which means no filter.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                _viewBinder.FilterSearch(null);
            }
            else
            {
                _viewBinder.FilterSearch(searchBar.Text);
            }
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            // Emptying the box clears the filter at once, matching how the search button treats
            // empty text.
            if (searchBar.Text.Length == 0)
            {
                _viewBinder.FilterSearch(null);
            }
            else
            {
                _viewBinder.FilterSearch(searchBar.Text);
            }
        }
        #endregion
    }
}
