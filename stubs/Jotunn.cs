// Stand-in for the Jotunn modding library and for BepInEx: prefab and piece registration, a renderer that
// gives blank icons, and the plugin's base types.
using System;
using System.Collections.Generic;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;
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
        public CustomPiece(GameObject prefab,bool fixReference,PieceConfig config){PiecePrefab=prefab;this.config=config;}
    }
}
namespace Jotunn.Managers
{
    // Prefabs sit under an inactive holder, so they never wake or update.
    public class PrefabManager
    {
        private readonly GameObject holder=new("Prefabs"){active=false};private readonly Dictionary<string,GameObject> prefabs=new();
        public static PrefabManager Instance{get;}=new();
        public static event Action OnVanillaPrefabsAvailable;
        public static void VanillaPrefabsAvailable()=>OnVanillaPrefabsAvailable?.Invoke();
        public GameObject GetPrefab(string name)=>prefabs.GetValueOrDefault(name);
        public void AddPrefab(GameObject prefab)=>prefabs.Add(prefab.name,prefab);
        public GameObject CreateEmptyPrefab(string name,bool addMesh=true){var g=Hold(new(name),name);g.AddComponent<ZNetView>();return g;}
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
        public Sprite Render(RenderRequest request)=>new(){name=request.Target.name};
        public class RenderRequest(GameObject target){public GameObject Target=target;public bool UseCache;public float DistanceMultiplier;}
    }
}
