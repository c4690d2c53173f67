// Stand-in for the Unity engine: only the members the mod and its host call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StbImageSharp;
using UnityEngine.Rendering;
namespace UnityEngine;
public class Object
{
    private static int ids;private int id=++ids;internal bool dead;
    public virtual string name{get;set;}public int GetInstanceID()=>id;public static implicit operator bool(Object o)=>o!=null&&!o.dead;
    internal virtual Object Copy(){var o=(Object)MemberwiseClone();o.id=++ids;return o;}
    /// <summary>
    /// The clone keeps the original's name, where Unity appends (Clone), and only Awake runs, not
    /// OnEnable.
    /// </summary>
    public static T Instantiate<T>(T original)where T:Object{var o=original.Copy();(o as GameObject)?.Call("Awake");return (T)o;}
    /// <summary>
    /// Destruction happens at once here, with OnDisable and OnDestroy called immediately; Unity
    /// defers it to the end of the frame.
    /// </summary>
    public static void Destroy(Object o)
    {
        if(o is Component c)c.gameObject.components.Remove(c);else if(o is GameObject g&&g)
        {
            g.Call("OnDisable");g.Call("OnDestroy");g.transform.parent?.children.Remove(g.transform);
            foreach(var part in g.GetComponentsInChildren<Component>()){GameObject.all.Remove(part.gameObject);part.dead=part.gameObject.dead=true;}
        }
        if(o)o.dead=true;
    }
    public static void DestroyImmediate(Object o)=>Destroy(o);
    public static T[] FindObjectsOfType<T>()where T:Object=>GameObject.all.Where(g=>g.activeInHierarchy).SelectMany(g=>g.components.OfType<T>()).ToArray();
}
public sealed class GameObject:Object
{
    internal static readonly List<GameObject> all=new();internal readonly List<Component> components=new();internal bool active=true;
    public Transform transform{get;}
    public GameObject(string name,params Type[] types)
    {
        this.name=name;all.Add(this);components.Add(transform=types.Contains(typeof(RectTransform))?new RectTransform():new Transform());
        transform.gameObject=this;foreach(var t in types.Except(new[]{typeof(RectTransform)}))AddComponent(t);
    }
    public bool activeInHierarchy=>active&&(transform.parent?.gameObject.activeInHierarchy??true);
    internal void Call(string method){if(activeInHierarchy)foreach(var b in GetComponentsInChildren<MonoBehaviour>())b.Call(method);}
    public Component AddComponent(Type type){var c=(Component)Activator.CreateInstance(type);c.gameObject=this;components.Add(c);if(activeInHierarchy)(c as MonoBehaviour)?.Call("Awake");return c;}
    public T AddComponent<T>()where T:Component=>(T)AddComponent(typeof(T));
    public T GetComponent<T>()=>components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Inactive children are included here, whereas Unity's default call skips them.
    /// </summary>
    public T[] GetComponentsInChildren<T>()=>components.OfType<T>().Concat(transform.children.SelectMany(t=>t.GetComponentsInChildren<T>())).ToArray();
    internal override Object Copy()
    {
        var g=new GameObject(name){active=active};g.transform.localPosition=transform.localPosition;g.transform.localScale=transform.localScale;
        foreach(var c in components.Skip(1)){var k=(Component)c.Copy();k.gameObject=g;g.components.Add(k);}
        foreach(var t in transform.children)((GameObject)t.gameObject.Copy()).transform.SetParent(g.transform,false);
        return g;
    }
}
public class Component:Object
{
    public GameObject gameObject{get;internal set;}public Transform transform=>gameObject.transform;
    public override string name{get=>gameObject.name;set=>gameObject.name=value;}
    public T GetComponent<T>()=>gameObject.GetComponent<T>();public T[] GetComponentsInChildren<T>()=>gameObject.GetComponentsInChildren<T>();
}
public class Transform:Component
{
    internal readonly List<Transform> children=new();public Transform parent{get;private set;}public Vector3 localPosition,localScale=Vector3.one;
    /// <summary>
    /// Rotation and scale of parents are ignored here; only positions add.
    /// </summary>
    public Vector3 position{get=>parent?parent.position+localPosition:localPosition;set=>localPosition=value-(parent?parent.position:default);}
    /// <summary>
    /// worldPositionStays is ignored: the local position is always kept.
    /// </summary>
    public void SetParent(Transform p,bool worldPositionStays){parent?.children.Remove(this);(parent=p).children.Add(this);}
    public Transform Find(string path)=>path.Split('/').Aggregate(this,(t,n)=>t?.children.FirstOrDefault(c=>c.name==n));
}
public class RectTransform:Transform{public Vector2 anchorMin,anchorMax,pivot,anchoredPosition,sizeDelta;}
public class MonoBehaviour:Component
{
    public bool enabled=true;internal bool started;internal void Call(string method)=>GetType().GetMethod(method,BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public)?.Invoke(this,null);
}
public static class Time
{
    public static float unscaledTime;
    public static void Frame(float seconds)
    {
        unscaledTime+=seconds;
        foreach(var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b=>b.enabled))
        {
            if(b&&!b.started){b.started=true;b.Call("Start");}
            if(b)b.Call("Update");
        }
        Input.pressed.Clear();
    }
}
public enum KeyCode{Escape}public static class Input{public static readonly HashSet<KeyCode> pressed=new();public static bool GetKeyDown(KeyCode key)=>pressed.Contains(key);}
public enum CursorLockMode{None,Locked}public static class Cursor{public static bool visible=true;public static CursorLockMode lockState;}
public static class SystemInfo{public static GraphicsDeviceType graphicsDeviceType=GraphicsDeviceType.Vulkan;}
public static class Mathf{public static int Abs(int v)=>Math.Abs(v);public static float Clamp(float v,float min,float max)=>Math.Clamp(v,min,max);public static int RoundToInt(float f)=>(int)Math.Round(f);}
public struct Vector2(float x,float y)
{
    public float x=x,y=y;public static Vector2 zero=>default;
    public static Vector2 operator+(Vector2 a,Vector2 b)=>new(a.x+b.x,a.y+b.y);public static Vector2 operator/(Vector2 a,float d)=>new(a.x/d,a.y/d);
}
public struct Vector3(float x,float y,float z)
{
    public float x=x,y=y,z=z;public static Vector3 one=>new(1,1,1);public float sqrMagnitude=>x*x+y*y+z*z;
    public static Vector3 operator+(Vector3 a,Vector3 b)=>new(a.x+b.x,a.y+b.y,a.z+b.z);public static Vector3 operator-(Vector3 a,Vector3 b)=>a+b*-1;
    public static Vector3 operator*(Vector3 a,float d)=>new(a.x*d,a.y*d,a.z*d);public static float Distance(Vector3 a,Vector3 b)=>(float)Math.Sqrt((a-b).sqrMagnitude);
}
public struct Color(float r,float g,float b,float a=1)
{
    public float r=r,g=g,b=b,a=a;public static Color white=>new(1,1,1);
    public static Color operator*(Color c,float d)=>new(c.r*d,c.g*d,c.b*d,c.a*d);public static Color operator+(Color c,Color d)=>new(c.r+d.r,c.g+d.g,c.b+d.b,c.a+d.a);
    public override string ToString()=>$"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}
public static class ColorUtility
{
    /// <summary>
    /// Components are not clamped here, so 1.5 gives 17E; Unity clamps them to FF.
    /// </summary>
    public static string ToHtmlStringRGB(Color c)=>string.Concat(new[]{c.r,c.g,c.b}.Select(v=>Mathf.RoundToInt(v*255).ToString("X2")));
    /// <summary>
    /// Only the exact #RRGGBB form parses here; Unity also accepts #RGB, #RRGGBBAA and colour
    /// names.
    /// </summary>
    public static bool TryParseHtmlString(string s,out Color c)
    {
        int n=0;var ok=s.Length==7&&s[0]=='#'&&int.TryParse(s.Substring(1),NumberStyles.HexNumber,null,out n);
        c=new Color((n>>16)/255f,(n>>8&255)/255f,(n&255)/255f);return ok;
    }
}
public struct Bounds{public Vector3 center;}
public sealed class Mesh:Object
{
    private List<int[]> parts=new(){new int[0]};public Vector3[] vertices;public Vector2[] uv;
    public int[] triangles{get=>parts.SelectMany(p=>p).ToArray();set=>parts=new(){value};}
    /// <summary>
    /// Lowering subMeshCount keeps the extra submeshes here, whereas Unity drops them.
    /// </summary>
    public int subMeshCount{get=>parts.Count;set{while(parts.Count<value)parts.Add(new int[0]);}}
    public void SetTriangles(List<int> t,int submesh)=>parts[submesh]=t.ToArray();public int[] GetTriangles(int submesh)=>parts[submesh];
    public Bounds bounds{get{float Mid(Func<Vector3,float> f)=>(vertices.Min(f)+vertices.Max(f))/2;return new Bounds{center=new(Mid(v=>v.x),Mid(v=>v.y),Mid(v=>v.z))};}}
    internal override Object Copy(){var m=(Mesh)base.Copy();m.parts=new(parts);return m;}
}
/// <summary>
/// Any name yields a new shader here, where Unity returns null for an unknown shader.
/// </summary>
public class Shader:Object{public static Shader Find(string name)=>new();}
public sealed class Texture2D(int width,int height):Object
{
    internal int width=width,height=height;internal Color[] pixels=new Color[width*height];
    public Color GetPixelBilinear(float u,float v)
    {
        float x=u*width-.5f,y=v*height-.5f;int i=(int)Math.Floor(x),j=(int)Math.Floor(y);x-=i;y-=j;
        // Edges always clamp here, regardless of the texture's wrap mode.
        Color P(int a,int b)=>pixels[Math.Clamp(b,0,height-1)*width+Math.Clamp(a,0,width-1)];
        return (P(i,j)*(1-x)+P(i+1,j)*x)*(1-y)+(P(i,j+1)*(1-x)+P(i+1,j+1)*x)*y;
    }
}
public static class ImageConversion
{
    // Unity keeps the rows bottom-up.
    public static bool LoadImage(Texture2D t,byte[] data,bool markNonReadable)
    {
        var image=ImageResult.FromMemory(data,ColorComponents.RedGreenBlueAlpha);var d=image.Data;int w=t.width=image.Width,h=t.height=image.Height;
        t.pixels=Enumerable.Range(0,w*h).Select(p=>((h-1-p/w)*w+p%w)*4).Select(s=>new Color(d[s]/255f,d[s+1]/255f,d[s+2]/255f,d[s+3]/255f)).ToArray();return true;
    }
}
public class Material:Object
{
    public Texture2D mainTexture;public bool enableInstancing;
    public Material(Shader shader){}public Material(Material source){name=source.name;mainTexture=source.mainTexture;}
    /// <summary>
    /// These methods store nothing here, unlike Unity's Material.
    /// </summary>
    public void SetTexture(string name,Texture2D t){}public void SetColor(string name,Color c){}
}
public sealed class MaterialPropertyBlock
{
    internal Dictionary<string,Color> colors=new();public void SetColor(string name,Color c)=>colors[name]=c;public Color GetColor(string name)=>colors.GetValueOrDefault(name);
}
public class Renderer:Component
{
    private Dictionary<int,Dictionary<string,Color>> blocks;public Material[] sharedMaterials;
    public void SetPropertyBlock(MaterialPropertyBlock block,int materialIndex)=>(blocks??=new())[materialIndex]=new(block.colors);
    public void GetPropertyBlock(MaterialPropertyBlock block,int materialIndex)=>block.colors=new(blocks?.GetValueOrDefault(materialIndex)??new());
}
public class MeshRenderer:Renderer{}public class MeshFilter:Component{public Mesh sharedMesh;}
public enum LightType{Point}public enum LightShadows{None}public enum LightRenderMode{Auto}
public class Light:MonoBehaviour{public LightType type;public LightShadows shadows;public LightRenderMode renderMode;public Color color;public float intensity,range;}
public class Canvas:MonoBehaviour{}public class Sprite:Object{}
