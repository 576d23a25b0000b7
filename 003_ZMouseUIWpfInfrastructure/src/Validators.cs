/*
 * Helpers that check typed text input and clamp angles and percentages to the limits in
 * UiConstants.
 */
using System;
using System.Globalization;

namespace ZMouseUI.WpfInfrastructure
{
    public static class Validators
    {
		public static bool IsValidTextInput(string newText, int validLength, Type type)
		{
            // Text that is too long fails before any parse is attempted; a null newText throws
            // here.
            if(newText.Length > validLength)
            {
                return false;
            }

			// Only these three failures become false; other ChangeType exceptions propagate.
			try
			{
				Convert.ChangeType(newText, type, CultureInfo.DefaultThreadCurrentCulture);
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}

			return true;
		}

		public static double RestrictToValidAngle(double angle)
		{
			// Clamps to 0–180: -5 gives 0, and 200 gives 180.
			angle = Math.Max(UiConstants.AngleRangeMin, angle);

			return Math.Min(UiConstants.AngleRangeMax, angle);
		}

		public static double RestrictToValidPercentage(double percentage)
		{
			percentage = Math.Max(UiConstants.PercentageRangeMin, percentage);
			
			return Math.Min(UiConstants.PercentageRangeMax, percentage);
		}
	}
}
