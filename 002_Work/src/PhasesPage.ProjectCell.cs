/*
 * Builds the row cell for the page's project list. Each row is a bordered, rounded frame whose
 * background colour comes from the bound item. Inside it, a grid shows code and description on the
 * first line, the customer description below, and the item's image in a right-hand column spanning
 * both lines. Each text label is created at two font sizes, and OnIdiom keeps one per device
 * idiom.
 */
using Xamarin.Forms;

namespace Work
{
    public partial class PhasesPage : ContentPage
    {
        /// <summary>
        /// Returns object so it can serve as the factory passed to DataTemplate in
        /// InitializeComponent; the list calls it for each cell it creates, so every call builds a
        /// fresh view tree.
        /// </summary>
        private static object LoadDataTemplate()
        {
            // Create the Grid host of the DataTemplate.
            var grid = new Grid
            {
                Margin = new Thickness(10, 2, 10, 2),
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // Create a Frame and bind the BackgroundColor property to the
            // AssignedBackgroundColor of the bound item.
            var frame = new Frame
            {
                BorderColor = Color.FromRgb(65, 103, 225),
                CornerRadius = 5,
                Padding = 2,
                Margin = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The path resolves against the list item set as the cell's BindingContext, which
            // flows down to the frame and every child view.
            frame.SetBinding(Frame.BackgroundColorProperty, "AssignedBackgroundColor");
            // Create a horizontal StackLayout holding the code and the description.

            var codeDescriptionLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };

            var codephone = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
            // The "{0}" format turns a non-string Code into its text form.
            codephone.SetBinding(Label.TextProperty, new Binding("Code", stringFormat: "{0}"));
            codephone.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));

            var codeother = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
            codeother.SetBinding(Label.TextProperty, new Binding("Code", stringFormat: "{0}"));
            codeother.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));

            // OnIdiom<Label> converts implicitly to Label: the phone idiom gets the Small label,
            // desktop and the Default entry the Medium one, and the unused label is never added to
            // the tree.
            var code = new OnIdiom<Label>
            {
                Phone = codephone,
                Desktop = codeother,
                Default = codeother,
            };

            var descriptionphone = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
            // The prefix separates description from code on one line: Code "A12" with Description
            // "Paint" reads "A12 - Paint".
            descriptionphone.SetBinding(Label.TextProperty, new Binding("Description", stringFormat: "- {0}"));
            descriptionphone.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));

            var descriptionother = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
            descriptionother.SetBinding(Label.TextProperty, new Binding("Description", stringFormat: "- {0}"));
            descriptionother.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));

            var description = new OnIdiom<Label>
            {
                Phone = descriptionphone,
                Desktop = descriptionother,
                Default = descriptionother,
            };

            codeDescriptionLayout.Children.Add(code);
            codeDescriptionLayout.Children.Add(description);

            // On phones the customer line uses Micro, smaller than the code and description above
            // it, while other idioms keep Medium for all three.
            var descriptionCustomerPhone = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            descriptionCustomerPhone.SetBinding(Label.TextProperty, new Binding("DescriptionCustomer", stringFormat: "{0}"));
            descriptionCustomerPhone.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));
            var descriptionCustomerOther = new Label { HorizontalOptions = LayoutOptions.Start, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            descriptionCustomerOther.SetBinding(Label.TextProperty, new Binding("DescriptionCustomer", stringFormat: "{0}"));
            descriptionCustomerOther.SetBinding(Label.TextColorProperty, new Binding("AssignedTextColor"));

            var descriptionCustomer = new OnIdiom<Label>
            {
                Phone = descriptionCustomerPhone,
                Desktop = descriptionCustomerOther,
                Default = descriptionCustomerOther,
            };

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(15, 15, 15, 15)
            };
            image.SetBinding(Image.SourceProperty, new Binding("ActiveImage"));

            // Position grid members

            grid.Children.Add(codeDescriptionLayout, 0, 0);
            // No rows are declared; placing a child in row 1 makes the grid create it, giving two
            // auto-sized rows.
            grid.Children.Add(descriptionCustomer, 0, 1);

            // Arguments are left, right, top and bottom with exclusive ends, so the image occupies
            // column 1 only and spans rows 0 and 1, beside both text lines.
            grid.Children.Add(image,
            1, 2, // Columns
            0, 2); // Rows

            // Set the content of the frame
            frame.Content = grid;

            // ListView templates must yield a Cell, so the frame is wrapped in a ViewCell.
            return new ViewCell { View = frame };
        }
    }
}
