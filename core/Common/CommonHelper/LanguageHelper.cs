namespace JaldeMex.Automation.SoMachineBasic.Common.CommonHelper
{
    public static class LanguageHelper
    {
        /// <summary>
        /// The culture name of the default language, whose help is used when the current one has none.
        /// </summary>
        public const string DefaultLanguageCode = "en";
    }
}
