/*
 * Builds three white lily prefabs once the vanilla prefabs are available, then hands over to the
 * arcane lily registration. Each prefab gets a Piece, an empty scale marker and a three-level
 * child chain. The deepest object in that chain carries a mesh and a material parsed from embedded
 * OBJ and JPG resources. Parsed models are cached per id, so prefabs of one id share a Mesh and a
 * Material.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;
namespace RunicLilyPads
{
    // Builds the white lily sources, then registers the arcane lilies once.
    [BepInPlugin("watergardens","Water Gardens","1.0.0")]
    [NetworkCompatibility]
    public sealed class Plugin:BaseUnityPlugin
    {
        private void Awake()=>PrefabManager.OnVanillaPrefabsAvailable+=Build;
        private static void Build()
        {
            // Unsubscribing first makes Build run only once, even if the event fires again.
            PrefabManager.OnVanillaPrefabsAvailable-=Build;
            for(int i=1;i<=3;++i)
            {
                var id="whitelilly_00"+i;var data=GardenModels.Load(id);
                var prefab=PrefabManager.Instance.CreateEmptyPrefab("piece_arcanedecor_lily_white_00"+i,false);
                prefab.AddComponent<Piece>();prefab.AddComponent<GardenFlowerScale>();var model=prefab.transform;
                // Each new child goes under the previous one, so model ends at
                // lily_visual/floating_lily/<id>.
                foreach(var name in new[]{"lily_visual","floating_lily",id}){var child=new GameObject(name).transform;child.SetParent(model,false);model=child;}
                model.gameObject.AddComponent<MeshFilter>().sharedMesh=data.Mesh;model.gameObject.AddComponent<MeshRenderer>().sharedMaterials=new[]{data.Material};
                PrefabManager.Instance.AddPrefab(prefab);
            }
            // Called only after all three white prefabs are registered.
            ArcaneLily.Register();
        }
    }
    // Embedded Models/<id>.obj textured with Models/<id>.jpg, loaded once and shared.
    internal static class GardenModels
    {
        internal sealed class Data{public Mesh Mesh;public Material Material;}
        private static readonly Dictionary<string,Data> loaded=new();
        private static Stream Open(string file)=>typeof(Plugin).Assembly.GetManifestResourceStream("WaterGardens.Models."+file);
        internal static Data Load(string id)
        {
            // A cached Mesh or Material is shared, so changing it affects every prefab of that id.
            if(loaded.TryGetValue(id,out var data))return data;
            var rows=new StreamReader(Open(id+".obj")).ReadToEnd().Split('\n').Select(line=>line.Split(' ')).ToList();
            // The words after the key on each matching line are parsed with the invariant culture,
            // so a dot is always the decimal point.
            float[][] Rows(string key)=>rows.Where(row=>row[0]==key).Select(row=>row.Skip(1).Select(s=>float.Parse(s,CultureInfo.InvariantCulture)).ToArray()).ToArray();
            // Example: the face "f 1/1 2/2 3/3 4/4" fans into triangles (1,2,3) and (1,3,4); each
            // corner's numbers are 1-based v and vt indices.
            var points=Rows("v");var coords=Rows("vt");
            // Faces are fanned; x is mirrored into Unity's left-handed space.
            var corners=rows.Where(row=>row[0]=="f").SelectMany(row=>Enumerable.Range(3,row.Length-3).SelectMany(i=>new[]{row[1],row[i-1],row[i]}))
                .Select(corner=>corner.Split('/').Select(int.Parse).ToArray()).ToArray();
            var texture=new Texture2D(2,2);
            using(var memory=new MemoryStream()){Open(id+".jpg").CopyTo(memory);ImageConversion.LoadImage(texture,memory.ToArray(),false);}
            // Every corner becomes its own vertex, so triangles is just 0..n-1 and no vertex is
            // shared.
            var mesh=new Mesh{name=id,vertices=corners.Select(c=>points[c[0]-1]).Select(p=>new Vector3(-p[0],p[1],p[2])).ToArray(),
                uv=corners.Select(c=>coords[c[1]-1]).Select(p=>new Vector2(p[0],p[1])).ToArray(),triangles=Enumerable.Range(0,corners.Length).ToArray()};
            return loaded[id]=new Data{Mesh=mesh,Material=new Material(Shader.Find("Standard")){name=id,mainTexture=texture}};
        }
    }
    internal static class GardenIcons
    {
        /// <summary>
        /// The prefab must already carry a Piece, which receives the rendered sprite as its icon.
        /// </summary>
        internal static void Assign(GameObject prefab,GameObject visual,bool useCache,float distance)=>
            prefab.GetComponent<Piece>().m_icon=RenderManager.Instance.Render(new RenderManager.RenderRequest(visual){UseCache=useCache,DistanceMultiplier=distance});
    }
    public sealed class GardenFlowerScale:MonoBehaviour{}
    // These live elsewhere in the mod.
    public static class GardenEditor{public static bool IsOpen;}
    public static class FeatureEditor{public static bool IsOpen;}
    public static class GardenTreeEditor{public static bool IsOpen;}
    public static class GardenMenuCursor{public static bool IsOpen;}
}
