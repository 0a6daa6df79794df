// Engine stand-in: UnityEngine.UIVertex and UnityEngine.UICharInfo (what TextGenerator reports per vertex and per character).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }
}
