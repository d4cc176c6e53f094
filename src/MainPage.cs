/// <summary>
/// The pages under the main panel's "UpPanel" in the Login scene; each name is the page object's
/// name (UIRootManager.GetActivePanel parses it).
/// </summary>
public enum MainPage
{
    PK,
    Encyclopedia,
    Info,
    Personal,
}
