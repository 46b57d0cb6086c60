/*
 * Xamarin.Forms page for entering or editing the start and end time and note of a
 * TechnicianProjectRequest, with every action handed to a ManualWorkViewBinder. The constructor
 * fills four hour/minute entries from the model, defaulting to 12:00. It then may replace them
 * with the last job's time. Focusing an entry blanks it and remembers its old text, and leaving it
 * restores that text if nothing was typed. Time changes are pushed to the binder. While the page
 * is visible, a ten-second timer asks the binder to react to connectivity.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManualWorkPage : ContentPage
	{
		/// <summary>
		/// Serves as BindingContext and receives every time, note, cancel, delete and confirm
		/// action.
		/// </summary>
		private ManualWorkViewBinder _viewBinder;

		private bool _IsTimerActive;
		/// <summary>
		/// Incremented on each appearance so that timer callbacks from earlier appearances see a
		/// mismatch and stop.
		/// </summary>
		private int _timerGeneration;
		/// <summary>
		/// Text an entry held before focus blanked it, restored by Time_Unfocused if the user
		/// leaves it empty.
		/// </summary>
		private string _startHourOnFocusText;
		private string _startMinuteOnFocusText;
		private string _endHourOnFocusText;
		private string _endMinuteOnFocusText;

		public string ClockText { get; }

		public ManualWorkPage(TechnicianProjectRequest model, bool update = false)
		{
			InitializeComponent();

			_viewBinder = new ManualWorkViewBinder(this, model, update);
			BindingContext = _viewBinder;

			if (!string.IsNullOrEmpty(model.Note)) NotesEntry.Text = model.Note;
			if (!string.IsNullOrEmpty(model.FromTime))
			{
				var tFrom = model.FromTime.ToTime().Value;

				// Pads single digits to two, so 7:05 becomes "07" and "05".
				StartHour.Text = tFrom.Hours < 10 ? string.Format($"0{tFrom.Hours}") : tFrom.Hours.ToString();
				StartMinute.Text = tFrom.Minutes < 10 ? string.Format($"0{tFrom.Minutes}") : tFrom.Minutes.ToString();
			}
			else
			{
				StartHour.Text = string.Format("{0}", "12");
				StartMinute.Text = string.Format("{0}", "00");
			}

			if (!string.IsNullOrEmpty(model.ToTime))
			{
				var tTo = model.ToTime.ToTime().Value;

				EndHour.Text = tTo.Hours < 10 ? string.Format($"0{tTo.Hours}") : tTo.Hours.ToString();
				EndMinute.Text = tTo.Minutes < 10 ? string.Format($"0{tTo.Minutes}") : tTo.Minutes.ToString();
			}
			else
			{
				EndHour.Text = string.Format("{0}", "12");
				EndMinute.Text = string.Format("{0}", "00");
			}

			// Runs after the model's times are applied, so for a new entry a non-zero last-job
			// time overrides them.
			CheckForLastJob(update);
		}

		/// <summary>
		/// When not updating, a non-zero time from the binder sets both start and end to it, giving
		/// a zero-length interval to adjust. TimeSpan.Zero keeps the current text.
		/// </summary>
		public void CheckForLastJob(bool update)
		{
			if (_viewBinder == null)
				return;

			if (!update)
			{
				var lastTime = _viewBinder.CheckForLastJob();

				if (lastTime != TimeSpan.Zero)
				{
					StartHour.Text = lastTime.Hours < 10 ? string.Format($"0{lastTime.Hours}") : lastTime.Hours.ToString();
					StartMinute.Text = lastTime.Minutes < 10 ? string.Format($"0{lastTime.Minutes}") : lastTime.Minutes.ToString();

					EndHour.Text = lastTime.Hours < 10 ? string.Format($"0{lastTime.Hours}") : lastTime.Hours.ToString();
					EndMinute.Text = lastTime.Minutes < 10 ? string.Format($"0{lastTime.Minutes}") : lastTime.Minutes.ToString();
				}
			}
		}
	
		protected override void OnAppearing()
		{
			base.OnAppearing();

			_IsTimerActive = true;
			var generation = ++_timerGeneration;

			// The callback keeps the timer alive by returning true; once OnDisappearing clears
			// _IsTimerActive, or the page appears again with a timer of its own, the next tick
			// returns false and the timer stops, so the check may lag the page by up to ten seconds.
			Device.StartTimer(new TimeSpan(0, 0, 10), () =>
			{
				// Acts as an if: the body returns on its first pass.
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

		private void Time_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Fires on every keystroke and while focus blanks a field; all four must be non-empty
			// before the binder is updated.
			if (!string.IsNullOrEmpty(StartHour.Text) && !string.IsNullOrEmpty(StartMinute.Text) && !string.IsNullOrEmpty(EndHour.Text) && !string.IsNullOrEmpty(EndMinute.Text))
			{
				_viewBinder.UpdateTimeData(
						EndHour.Text,
						EndMinute.Text,
						StartHour.Text,
						StartMinute.Text
					);
			}
		}

		/// <summary>
		/// Restores blanked fields first, so the binder is always sent a value for every field.
		/// </summary>
		private void Time_Unfocused(object sender, FocusEventArgs e)
		{
			if (string.IsNullOrEmpty(StartHour.Text))
				StartHour.Text = _startHourOnFocusText;

			if (string.IsNullOrEmpty(StartMinute.Text))
				StartMinute.Text = _startMinuteOnFocusText;

			if (string.IsNullOrEmpty(EndHour.Text))
				EndHour.Text = _endHourOnFocusText;

			if (string.IsNullOrEmpty(EndMinute.Text))
				EndMinute.Text = _endMinuteOnFocusText;

			_viewBinder.UpdateTimeData(
				EndHour.Text,
				EndMinute.Text,
				StartHour.Text,
				StartMinute.Text
			);
		}

		private async void CancelButton_Clicked(object sender, EventArgs e)
		{
			_viewBinder.Cancel();
		}

		private async void DeleteButton_Clicked(object sender, EventArgs e)
		{
			// Only on confirmation is the current note passed for deletion.
			if (await DisplayAlert("Attenzione", "Sei sicuro di voler rimuovere l'inserimento?", "Conferma", "Annulla"))
			{
				_viewBinder.Delete(NotesEntry.Text);
			}
		}

		private async void ConfirmButton_Clicked(object sender, EventArgs e)
		{
			if (await DisplayAlert("Attenzione", "Vuoi confermare l'inserimento dell'orario?", "Conferma", "Annulla"))
			{
				// Passes the raw entry texts; any parsing or range checking happens in the binder.
				_viewBinder.Confirm(NotesEntry.Text, StartHour.Text, StartMinute.Text, EndHour.Text, EndMinute.Text);
			}
		}

		private void StartHour_OnFocused(object sender, FocusEventArgs e)
		{
			_startHourOnFocusText = StartHour.Text;
			// Blanking lets the user type a fresh value without deleting the old digits.
			StartHour.Text = string.Empty;
		}

		private void StartMinute_OnFocused(object sender, FocusEventArgs e)
		{
			_startMinuteOnFocusText = StartMinute.Text;
			StartMinute.Text = string.Empty;
		}

		private void EndHour_OnFocused(object sender, FocusEventArgs e)
		{
			_endHourOnFocusText = EndHour.Text;
			EndHour.Text = string.Empty;
		}

		private void EndMinute_OnFocused(object sender, FocusEventArgs e)
		{
			_endMinuteOnFocusText = EndMinute.Text;
			EndMinute.Text = string.Empty;
		}
	}
}
