namespace Work
{
    /// <summary>
    /// EN_PARAMETER_CODE enum
    /// </summary>
    public enum EN_PARAMETER_CODE
    {
        /// <summary>
        /// updateDataDays enum
        /// </summary>
        updateDataDays,

        /// <summary>
        /// filterFields enum
        /// </summary>
        filterFields,

        /// <summary>
        /// not defined or not used
        /// </summary>
        NULL,

        /// <summary>
        /// zplTemplate enum
        /// </summary>
        zplTemplate
    }
}
