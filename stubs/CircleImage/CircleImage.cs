// Stand-in for the outside UI script CircleImage: an Image drawn as a circle (round avatars).
// Nothing is drawn here, so it is the Image it derives from.
using UnityEngine.UI;

public class CircleImage : Image
{
}
