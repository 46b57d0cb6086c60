namespace Work
{
    /// <summary>
    /// ILoginRouter
    /// </summary>
    internal interface ILoginRouter
    {
        /// <summary>
        /// Go to home page
        /// </summary>
        void GoToHome();
    }
}
