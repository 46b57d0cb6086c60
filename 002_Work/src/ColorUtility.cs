namespace Work
{
    /// <summary>
    /// Classe ColorUtility con l'indicazione dei codici colori per l'applicazione WPF
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// Primary color
        /// </summary>
        public const string PrimaryColorHex = "#D01304";
        /// <summary>
        /// Sub primary color
        /// </summary>
        public const string PrimarySubColorHex = "#CCD01304";
        /// <summary>
        /// Secondary color
        /// </summary>
        public const string SecondaryColorHex = "#CCc7c7c7";
        /// <summary>
        /// Primary text color
        /// </summary>
        public const string PrimaryTextColorHex = "#000000";
        /// <summary>
        /// Secondary text color
        /// </summary>
        public const string SecondaryTextColorHex = "#000000";
        /// <summary>
        /// Background color
        /// </summary>
        public const string BackgroundColorHex = "#4167E1";
        /// <summary>
        /// Selected background item color
        /// </summary>
        public const string SelectedItemBackgroundColorHex = "#009E20";
        /// <summary>
        /// Selected text color
        /// </summary>
        public const string SelectedItemStringColorHex = "#3B3B3B";
        /// <summary>
        /// Current background selected item color
        /// </summary>
        public const string CurrentSelectedItemBackgroundColorHex = "#006314";
        /// <summary>
        /// Current selected text color
        /// </summary>
        public const string CurrentSelectedItemStringColorHex = "#000000";
    }
}
