namespace Work
{
    /// <summary>
    /// ILoginView
    /// </summary>
    internal interface ILoginView
    {
        /// <summary>
        /// Property current page
        /// </summary>
        LoginPageView CurrentPage { get; }
        
        /// <summary>
        /// Enable login
        /// </summary>
        void EnableLogin();

        /// <summary>
        /// Update an error message
        /// </summary>
        /// <param name="errorText">error message shown</param>
        void UpdateErrorMessage(string errorText = null);
    }
}
