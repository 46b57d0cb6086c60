namespace Work
{
    /// <summary>
    /// ILoginInputActionPresenter
    /// </summary>
    internal interface ILoginInputActionPresenter
    {
        /// <summary>
        /// Call action to login
        /// </summary>
        void ActionLogin();
    }

    /// <summary>
    /// ILoginOutputActionPresenter
    /// </summary>
    internal interface ILoginOutputActionPresenter
    {
        /// <summary>
        /// Call action on login success
        /// </summary>
        void ActionLoginSuccess();

        /// <summary>
        /// Call action on login error
        /// </summary>
        /// <param name="e">LoginException</param>
        void ActionLoginError(LoginException e);
    }

    /// <summary>
    /// ILoginDataPresenter
    /// </summary>
    internal interface ILoginDataPresenter
    {
        /// <summary>
        /// Property login button source
        /// </summary>
        string LoginUserText { get; set; }
    }
}
