// Stand-in for the game's own classes that the mod touches: network views and their ZDOs, the player,
// wards, pieces, and the hover and interact interfaces. One local peer; no network.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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
// A ward; none admits the local player.
public class PrivateArea:MonoBehaviour
{
    public float m_radius=32;
    public static bool CheckAccess(Vector3 point,float radius,bool flash,bool wardCheck)=>!Object.FindObjectsOfType<PrivateArea>().Any(a=>Vector3.Distance(a.transform.position,point)<a.m_radius+radius);
}
public class Piece:MonoBehaviour
{
    public class Requirement{public string m_resItem;public int m_amount;public bool m_recover;}
    public string m_name,m_description,m_category;public Requirement[] m_resources;public Sprite m_icon;
}
