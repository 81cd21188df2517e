namespace FenveZa.Database.HsGT8Plugins
{

    /// <summary>
    /// A static class containing the parameter values.
    /// It was decided that a static class is required to avoid the issues caused by repeatedly loading the values instead of
    /// checking if they are loaded.
    /// 
    /// this class is publicly accessible as it can be beneficial for developers to use the variables in their code
    /// </summary>
    public static class GT8Values
    {
        /// <summary>
        /// Parameters are not yet grouped into menus, but will subsequently be, if they are a numeric in this inclusive range
        /// GT8 Only
        /// </summary>
        public static int MinimumOptionIndentifier = 101;
        /// <summary>
        /// Parameters are not yet grouped into menus, but will subsequently be, if they are a numeric in this inclusive range.
        /// GT8 Only
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
