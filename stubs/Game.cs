// Stand-in for Unity's UI, TextMeshPro, the game (one peer), Jotunn (blank icons) and BepInEx.
using System;
using System.Collections.Generic;
using System.Linq;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;
using UnityEngine.Events;
namespace BepInEx
{
    public class BaseUnityPlugin:MonoBehaviour{}
    public class BepInPlugin:Attribute{public BepInPlugin(string guid,string name,string version){}}
}
namespace Jotunn.Utils{public class NetworkCompatibilityAttribute:Attribute{}}
namespace Jotunn.Configs
{
    public class PieceConfig
    {
        public string Name,Description,PieceTable,Category;internal List<Piece.Requirement> requirements=new();
        public void AddRequirement(string item,int amount,bool recover)=>requirements.Add(new(){m_resItem=item,m_amount=amount,m_recover=recover});
    }
}
namespace Jotunn.Entities
{
    public class CustomPiece
    {
        internal PieceConfig config;public GameObject PiecePrefab;public Piece Piece=>PiecePrefab.GetComponent<Piece>();public string PieceTable=>config.PieceTable;
        /// <summary>
        /// fixReference is ignored here; Jotunn resolves mock references on the prefab when it is
        /// true.
        /// </summary>
        public CustomPiece(GameObject prefab,bool fixReference,PieceConfig config){PiecePrefab=prefab;this.config=config;}
    }
}
namespace Jotunn.Managers
{
    // Under an inactive holder, prefabs never wake.
    public class PrefabManager
    {
        private readonly GameObject holder=new("Prefabs"){active=false};private readonly Dictionary<string,GameObject> prefabs=new();
        public static PrefabManager Instance{get;}=new();
        public static event Action OnVanillaPrefabsAvailable;
        public static void VanillaPrefabsAvailable()=>OnVanillaPrefabsAvailable?.Invoke();
        public GameObject GetPrefab(string name)=>prefabs.GetValueOrDefault(name);
        public void AddPrefab(GameObject prefab)=>prefabs.Add(prefab.name,prefab);
        /// <summary>
        /// addMesh is ignored and only a ZNetView is added, unlike Jotunn, which also adds a
        /// ZSyncTransform and, when addMesh is true, a cube mesh.
        /// </summary>
        public GameObject CreateEmptyPrefab(string name,bool addMesh){var g=Hold(new(name),name);g.AddComponent<ZNetView>();return g;}
        public GameObject CreateClonedPrefab(string name,GameObject original)=>Hold((GameObject)original.Copy(),name);
        private GameObject Hold(GameObject g,string name){g.name=name;g.transform.SetParent(holder.transform,false);return g;}
    }
    public class PieceManager
    {
        public static PieceManager Instance{get;}=new();
        public readonly List<CustomPiece> Pieces=new();
        public bool AddPiece(CustomPiece piece)
        {
            if(PrefabManager.Instance.GetPrefab(piece.PiecePrefab.name))return false;
            var (c,p)=(piece.config,piece.Piece);p.m_name=c.Name;p.m_description=c.Description;p.m_category=c.Category;p.m_resources=c.requirements.ToArray();
            PrefabManager.Instance.AddPrefab(piece.PiecePrefab);Pieces.Add(piece);return true;
        }
    }
    public class RenderManager
    {
        public static RenderManager Instance{get;}=new();
        public Sprite Render(RenderRequest request)=>new();
        public class RenderRequest(GameObject target){public GameObject Target=target;public bool UseCache;public float DistanceMultiplier;}
    }
}
namespace UnityEngine.Rendering{public enum GraphicsDeviceType{Null,Vulkan}}
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T value);
    public class UnityEvent{private UnityAction calls;public void AddListener(UnityAction a)=>calls+=a;public void Invoke()=>calls?.Invoke();}
    public class UnityEvent<T>{private UnityAction<T> calls;public void AddListener(UnityAction<T> a)=>calls+=a;public void Invoke(T v)=>calls?.Invoke(v);}
}
namespace UnityEngine.UI
{
    public class Image:Component{public Color color;}
    public class Button:Component{public readonly UnityEvent onClick=new();}
    public class Slider:Component
    {
        private float current;
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp the current value here, as Unity's
        /// Slider does.
        /// </summary>
        public float minValue,maxValue=1;public RectTransform handleRect,fillRect;
        public readonly UnityEvent<float> onValueChanged=new();
        public float value{get=>current;set{var v=Math.Clamp(value,minValue,maxValue);if(v==current)return;current=v;onValueChanged.Invoke(v);}}
    }
}
namespace TMPro
{
    public abstract class TMP_Text:Component
    {
        public string text="";public float fontSize;public Color color;
        public Canvas canvas{get{var t=transform;while(!t.GetComponent<Canvas>())t=t.parent;return t.GetComponent<Canvas>();}}
        public RectTransform rectTransform=>(RectTransform)transform;
    }
    public class TextMeshProUGUI:TMP_Text{}
    public class TMP_InputField:Component
    {
        public RectTransform textViewport;public TMP_Text textComponent;public int characterLimit;
        public readonly UnityEvent<string> onEndEdit=new();
        /// <summary>
        /// Setting text raises no event here, while TextMeshPro's setter raises onValueChanged.
        /// </summary>
        public string text{get=>textComponent.text;set=>textComponent.text=value;}
        public void SetTextWithoutNotify(string value)=>text=value;
    }
}
public interface Hoverable{string GetHoverText();}
public interface Interactable{bool Interact(Humanoid user,bool hold,bool alt);}
public class ZDO
{
    internal bool owned;
    public readonly Dictionary<string,float> Floats=new();
    public uint DataRevision{get;private set;}
    public float GetFloat(string name,float defaultValue)=>Floats.GetValueOrDefault(name,defaultValue);
    public void Set(string name,float value){Floats[name]=value;++DataRevision;}
}
public class ZNetView:MonoBehaviour
{
    private ZDO zdo;
    private void Awake()=>zdo=new();
    public ZDO GetZDO()=>zdo;
    public bool IsValid()=>zdo!=null;
    public bool IsOwner()=>zdo.owned;
    public void ClaimOwnership()=>zdo.owned=true;
}
public class Humanoid:MonoBehaviour{}
public class Player:Humanoid{public static Player m_localPlayer;}
public class ItemDrop:MonoBehaviour{public class ItemData{}}
// No ward admits the local player.
public class PrivateArea:MonoBehaviour
{
    public float m_radius=32;
    public static bool CheckAccess(Vector3 point,float radius,bool flash,bool wardCheck)=>!FindObjectsOfType<PrivateArea>().Any(a=>Vector3.Distance(a.transform.position,point)<a.m_radius+radius);
}
public class Piece:MonoBehaviour
{
    public class Requirement{public string m_resItem;public int m_amount;public bool m_recover;}
    public string m_name,m_description,m_category;public Requirement[] m_resources;public Sprite m_icon;
}
