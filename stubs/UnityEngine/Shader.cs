// Engine stand-in: UnityEngine.Shader (a named shader; nothing is compiled).
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }
}
