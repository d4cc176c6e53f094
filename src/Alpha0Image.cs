using UnityEngine.UI;

/// <summary>
/// An invisible Image that only takes taps (its alpha is 0).
/// </summary>
public class Alpha0Image : Image
{
}
