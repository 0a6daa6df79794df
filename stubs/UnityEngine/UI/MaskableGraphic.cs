// Engine stand-in: UnityEngine.UI.MaskableGraphic (base of Text, Image and RawImage).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
