namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    /// <summary>
    /// How the schedule wizard was started: adding a schedule, editing one, or creating the first.
    /// </summary>
    public enum ScheduleWizardRunMode
    {
        ADD,
        EDIT,
        Create
    }
}
