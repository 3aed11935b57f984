/// <summary>
/// License limits: a trial length in days and a runtime in minutes.
/// </summary>
public enum LicenseLimit
{
    Trial_Days = 0,
    Runtime_Minutes = 1
}
