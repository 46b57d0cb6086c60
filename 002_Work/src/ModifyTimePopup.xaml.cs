/*
 * A popup for changing the minutes recorded on one technician project entry. Confirm builds an
 * update request from the bound model and sends it to the remote work service. On success it
 * copies the new time into the matching locally stored entry, saves it and closes. On any other
 * outcome it stays open.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using Work.Managers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;


namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyTimePopup : PopupPage
    {
        public TechnicianProjectRequest Model { get; set; }
        public ModifyTimePopup(TechnicianProjectRequest model)
        {
            InitializeComponent();
            this.Model = model;
            // Binding to the page itself lets the XAML reach the entry through the Model property.
            this.BindingContext = this;
           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        private  async void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Cancel closes the popup without sending anything.
            await Navigation.PopPopupAsync();
        }
        /// <summary>
        /// The update is stamped with the current time through ToDbDate, while Time2 and every id
        /// are copied unchanged from Model; text that does not parse as an integer also falls back
        /// to Model.Time.
        /// </summary>
        private async void ConfirmButton_Clicked(object sender, EventArgs e)
        {

            // The minutes typed in TimeEntry; left empty, the entry keeps its own.
            TechnicianProjectUpdateRequest updateModel = new TechnicianProjectUpdateRequest()
            {
                Time = int.TryParse(TimeEntry.Text, out int time) ? time : Model.Time,
                Time2 = Model.Time2,
                Date = DateTime.Now.ToDbDate(),
                IdProcessing = Model.IdProcessing,
                IdResource = Model.IdResource,
                IdProject = Model.IdProject,
                IdTechnician = Model.IdTechnician,
                IdTechnicianProject = Model.IdTechnicianProject

            };


            // Only the Event of the service response decides what happens next.
            OutcomeEvents outcome = (await RemoteDataManager.Instance.WorkDataService.UpdateTechnicianProjectWork(updateModel)).Event;

            switch (outcome)
            {
                case OutcomeEvents.success:
                    // Single needs exactly one WorkSent entry with the model's Id; none or several
                    // throws before anything is saved.
                    var item = DbSqliteManager.Instance.SelectWorkData().WorkSent.Single(w => w.Id == Model.Id);
                    item.Time = updateModel.Time;
                    DbSqliteManager.Instance.InsertTechnicianProjectModel(item);
                    await Navigation.PopPopupAsync();
                    break;
                // The popup stays open on error, so the user can edit the time and confirm again,
                // or cancel.
                case OutcomeEvents.error:
                    break;
            }

        }




    }
}
