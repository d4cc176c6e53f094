/// <summary>
/// The scene that opened the Shop scene (ShopDlg.callScene); the shop's return goes back to it.
/// </summary>
public enum CallScene
{
    Login,
    Hall,
}
