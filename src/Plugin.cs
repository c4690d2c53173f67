using BepInEx;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;
namespace RunicLilyPads
{
    /// <summary>
    /// The mod's start: once the game's prefabs exist it builds the white lily sources and registers
    /// the arcane lilies from them.
    /// </summary>
    [BepInPlugin("watergardens","Water Gardens","1.0.0")]
    [NetworkCompatibility]
    public sealed class Plugin:BaseUnityPlugin
    {
        private void Awake()=>PrefabManager.OnVanillaPrefabsAvailable+=Build;
        private static void Build()
        {
            // The event comes again with each world load; the pieces are registered only once.
            PrefabManager.OnVanillaPrefabsAvailable-=Build;
            for(int i=1;i<=3;++i)
            {
                var id="whitelilly_00"+i;var data=GardenModels.Load(id);
                var prefab=PrefabManager.Instance.CreateEmptyPrefab("piece_arcanedecor_lily_white_00"+i,false);
                prefab.AddComponent<Piece>();prefab.AddComponent<GardenFlowerScale>();
                var model=prefab.transform;
                foreach(var name in new[]{"lily_visual","floating_lily",id}){var child=new GameObject(name).transform;child.SetParent(model,false);model=child;}
                model.gameObject.AddComponent<MeshFilter>().sharedMesh=data.Mesh;model.gameObject.AddComponent<MeshRenderer>().sharedMaterials=new[]{data.Material};
                PrefabManager.Instance.AddPrefab(prefab);
            }
            ArcaneLily.Register();
        }
    }
}
