using System;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using System.Xml.Serialization;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Work.Logic.ViewModels;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhasesPage : ContentPage
    {
        private ListView ProcessingProjectList;
        private ListView ProjectList;

        /// <summary>
        /// Both lists share grid row 1, so their IsScan and IsTimeTracker bindings decide which one
        /// shows.
        /// </summary>
        public PhasesPage()
        {
            InitializeComponent();
        }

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
            var processingTemplate = new DataTemplate();
            ((IDataTemplate)processingTemplate).LoadTemplate = new bp
            {
                parentValues = new object[] { processingTemplate, ProcessingProjectList, processingLayout, processingFrame, mainGrid, pageLayout, templateView, this },
                root = this
            }.LoadDataTemplate;
            ProcessingProjectList.ItemTemplate = processingTemplate;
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
            var projectsTemplate = new DataTemplate();
            ((IDataTemplate)projectsTemplate).LoadTemplate = new bq
            {
                parentValues = new object[] { projectsTemplate, ProjectList, projectsLayout, projectsFrame, mainGrid, pageLayout, templateView, this },
                root = this
            }.LoadDataTemplate;
            ProjectList.ItemTemplate = projectsTemplate;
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
            label.SetBinding(VisualElement.IsVisibleProperty, "IsTimeTracker");
            return label;
        }

        /// <summary>
        /// Buttons go in row 1, under the 12-unit divider row.
        /// </summary>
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
            button.SetBinding(VisualElement.IsEnabledProperty, enabledPath);
            return button;
        }

        /// <summary>
        /// Precondition: BindingContext must be a PhasesViewModel, or the cast yields null and the
        /// assignment throws.
        /// </summary>
        void SearchBar_SearchButtonPressed(object sender, System.EventArgs e)
        {
            (BindingContext as PhasesViewModel).SelectedResourceText = (sender as SearchBar).Text;
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as PhasesViewModel).SelectedResourceText = (sender as SearchBar).Text;
        }

        void ProcessingProjectList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
			// Clearing SelectedItem below raises ItemSelected again with null, so this check stops
			// a second notification and lets the same row be tapped again.
			if(((sender as ListView).SelectedItem != null))
			{ NotificationCenter.Instance.PostNotification("timbratura_temporanea", (sender as ListView).SelectedItem);
			
				(sender as ListView).SelectedItem = null;
			}
		}

        void ProjectList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
			// Same guard as the in-progress list: the reset below re-enters this handler with a
			// null selection.
			if (((sender as ListView).SelectedItem != null))
			{ 
				// The job order is posted before the phase reload request, so receivers already
				// hold the new selection when phases are fetched.
				NotificationCenter.Instance.PostNotification("commessa_impostata", (sender as ListView).SelectedItem);
				NotificationCenter.Instance.PostNotification("recupera_fasi", null);
				
				(sender as ListView).SelectedItem = null;
			}
        }

		void ManualButton_Clicked(System.Object sender, System.EventArgs e)
		{
			NotificationCenter.Instance.PostNotification("manual_insert_page", null);
		}

		void TimerButton_Clicked(System.Object sender, System.EventArgs e)
		{
			NotificationCenter.Instance.PostNotification("temporary_timbratura", null);
		}

	}
}
