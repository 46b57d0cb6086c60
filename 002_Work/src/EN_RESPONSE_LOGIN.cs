namespace Work
{
    /// <summary>
    /// LoginResponseType enum
    /// </summary>
    public enum EN_RESPONSE_LOGIN
    {
        /// <summary>
        /// not defined or not used
        /// </summary>
        NULL,

        /// <summary>
        /// Login success
        /// </summary>
        loginUser001,

        /// <summary>
        /// Login method not allowed
        /// </summary>
        loginUser002,

        /// <summary>
        /// Wrong username and/or password
        /// </summary>
        loginUser003
    }
}
