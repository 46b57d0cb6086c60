/*
 * Extends DatePicker with a placeholder string, an IsDateSet flag and an IsDatePickerEmpty flag.
 * The constructor hooks DateSelected so each selection updates the empty flag, and
 * SetDefaultDateIfNull fills in 1 January 1970 when IsDateSet is still false.
 */
using System;
using Xamarin.Forms;

namespace Work
{
	public class CustomDatePicker : DatePicker
	{
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(CustomDatePicker), string.Empty);

		public static readonly BindableProperty IsDateSetProperty = BindableProperty.Create(
			propertyName: "IsDateSet",
			returnType: typeof(bool),
			declaringType: typeof(CustomDatePicker),
			defaultValue: false
		);

		public bool IsDateSet
		{
			get { return (bool)GetValue(IsDateSetProperty); }
			set { SetValue(IsDateSetProperty, value); }
		}

		public string Placeholder
		{
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public bool IsDatePickerEmpty { get; set; }

		public CustomDatePicker()
		{
			DateSelected += OnDateChanged;
			// Starts true and can only move to false, since OnDateChanged ANDs it with another
			// condition.
			IsDatePickerEmpty = true;
		}

		public void SetDefaultDateIfNull()
		{
			if (!IsDateSet)
			{
				// A change to Date here can itself raise DateSelected and update
				// IsDatePickerEmpty.
				Date = new DateTime(1970, 01, 01);
			}
		}

		public void OnDateChanged(object sender, DateChangedEventArgs e)
		{
			// A date formatted as dd/MM/yyyy is never an empty string, so the first selection sets
			// this to false for good.
			IsDatePickerEmpty = IsDatePickerEmpty & string.IsNullOrEmpty(Date.ToString("dd/MM/yyyy"));
		}
	}
}
