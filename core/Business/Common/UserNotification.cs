namespace JaldeMex.Automation.SoMachineBasic.Business.Common
{
    /// <summary>
    /// What a question or message to the user is, and the buttons and answers of a question.
    /// </summary>
    public static class UserNotification
    {
        public enum InformationLevel
        {
            Information,
            Remark,
            Question,
            Error
        }

        public enum QuestionResponses
        {
            Ok,
            Cancel,
            Yes,
            No,
            OkCancel,
            YesNoCancel
        }
    }
}
