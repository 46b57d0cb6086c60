/*
 * Title and message for a missing internet connection, which the remote services join into one
 * error text.
 */
namespace Work
{
    public static class GenericExceptionErrors
    {

        public static string DeviceInternetConnectionErrorTitle = "Ops! ";
        public static string DeviceInternetConnectionErrorMessage = "La connessione ad internet non sembra essere attiva sul tuo dispositivo.";

    }
}
