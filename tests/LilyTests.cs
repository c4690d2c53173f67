/*
 * Checks the lily pieces end to end by feeding command scripts to Host.Run and matching the
 * printed text. Session runs one long script once, and several facts inspect its output. Facts
 * that change a static flag or SystemInfo reset it before ending, since every run in the process
 * shares those statics.
 */
using System.IO;
using System.Linq;
using Jotunn.Managers;
using RunicLilyPads;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
public class LilyTests
{
    private static string Run(string script){var output=new StringWriter();Host.Run(new StringReader(script),output);return output.ToString();}
    /// <summary>
    /// Open builds lily 2, lets it start and opens its menu. Stored[10..] drops the 10-character
    /// "scale 0.5\n" line.
    /// </summary>
    private const string Open="build 2\nframe\nuse\n",Closed="cursor hidden Locked\n",Stored="scale 0.5\npetals RGBA(0.700, 0.450, 1.000, 1.000) emission RGBA(1.050, 0.675, 1.500, 1.500)";
    // Hover, three refusals, then open to save; the remote write waits for the menu.
    private static readonly string Session=Run("build 2\nframe\nhover\nuse hold\nwalk 0 10\nuse\nwalk 0 0\nward on\nuse\nward off\nremote wg_lily_size 1.5\nuse\nremote wg_lily_glow 4\nframe 3\nshow\nslide Red 0\nslide Light distance 6\nslide Lily size 2\nshow\nhex ffff00\nshow\nclick Save lily\nframe\nshow");
    [Fact]
    public void StartRegistersOnce(){var first=Run("");PrefabManager.VanillaPrefabsAvailable();Assert.Equal(first,Run(""));Assert.Contains("Bud",first);}
    [Fact]
    public void RegisterClonesThreePieces()
    {
        Assert.StartsWith(string.Concat(new[]{"Bud","Bloom","Full Bloom"}.Select((name,i)=>$"Arcane Lily {name}: piece_arcanedecor_lily_arcane_00{i+1}, Hammer, Water Garden, Wood 2 recovered, Dandelion 1 recovered\n")),Session);
        Mesh Mesh(string color)=>PrefabManager.Instance.GetPrefab($"piece_arcanedecor_lily_{color}_001").GetComponentsInChildren<MeshFilter>()[0].sharedMesh;
        // The arcane mesh has triangles in submesh 1, while the white mesh still has one submesh.
        Assert.NotEmpty(Mesh("arcane").GetTriangles(1));Assert.Equal(1,Mesh("white").subMeshCount);
    }
    [Fact]
    public void PlacedLilyShowsStoredLookOnPetals()=>Assert.Contains(Stored+" centre RGBA(0.000, 0.000, 0.000, 0.000)\nmaterials whitelilly_002, whitelilly_002 arcane petals\nlight on RGBA(0.700, 0.450, 1.000, 1.000) 0.8 5",
        Run("build 2\nremote wg_lily_range 5\nframe\nshow"));
    [Fact]
    public void HoverOffersConfigure()=>Assert.Contains("Arcane Lily Bloom\n[<color=yellow><b>E</b></color>] Configure lily\n",Session);
    [Fact]
    public void UseOpensMenuFromStoredValues()=>Assert.Matches("150%.*\ncursor visible None",Session);
    [Fact]
    public void SlidersPreviewAtOnce(){foreach(var part in new[]{"scale 1\npetals RGBA(0.000, 0.450,","Lily size | 200% | Red | 0 |","#0073FF","6.0 m"})Assert.Contains(part,Session);}
    [Fact]
    public void HexSetsColour()=>Assert.Contains("Red | 255 | Green | 255 | Blue | 0 | COLOR: #FFFF00 | #FFFF00",Session);
    [Fact]
    public void SaveWritesZdoAndCloses()=>Assert.EndsWith("[wg_lily_r, 1], [wg_lily_g, 1], [wg_lily_b, 0]\n"+Closed,Session);
    [Fact]
    public void CancelPutsStoredLookAndCursorBack()
    {
        // Each entry ends the edit a different way. After remove no lily is shown, so only the
        // cursor line is checked.
        foreach(var cancel in new[]{"click Cancel","key Escape","walk 0 10","","build 1 1 2\nframe\nuse\nclick Cancel","remove"})
        {
            GardenEditor.IsOpen=cancel=="";var output=Run(Open+"slide Red 0\n"+cancel+"\nframe\nshow");GardenEditor.IsOpen=false;
            Assert.EndsWith(Closed,output);if(cancel!="remove")Assert.Contains(Stored,output);
        }
    }
    [Fact]
    public void InteractIsRefused()
    {
        GardenMenuCursor.IsOpen=true;var refused=Run(Open);GardenMenuCursor.IsOpen=false;
        // In Session, a held use, a use from 8 units away and a use inside a ward are refused; the
        // next use is accepted.
        Assert.EndsWith("refused\n",refused);Assert.Contains("refused\nrefused\nrefused\naccepted",Session);
    }
    [Fact]
    public void HexRules()=>Assert.Contains("51 | Green | 0 | Blue | 255 | COLOR: #3300FF | #3300FF",Run(Open+"hex #0000FF\nslide Red 0.2\nhex zz\nshow"));
    /// <summary>
    /// "frame 3" advances 0.3 s after the remote write.
    /// </summary>
    [Fact]
    public void RemoteChangeShowsWithinQuarterSecond()=>Assert.Contains("scale 1\n",Run("build 2\nframe 4\nremote wg_lily_size 2\nframe 3\nshow"));
    [Fact]
    public void SyncWaitsWhileEditing()=>Assert.Contains("emission RGBA(1.050, 0.675, 1.500",Session);
    /// <summary>
    /// Non-finite values keep the stored look, and size 5 shows as scale 1, just as size 2 does.
    /// </summary>
    [Fact]
    public void StoredValuesAreCleaned()=>Assert.Contains("scale 1\n"+Stored[10..],Run("build 2\nremote wg_lily_glow NaN\nremote wg_lily_r Infinity\nremote wg_lily_size 5\nframe\nshow"));
    [Fact]
    public void LightOffAtZeroBrightness()=>Assert.Contains("light off",Run("build 2\nremote wg_lily_light 0\nframe\nshow"));
    [Fact]
    public void LightRules()
    {
        // At z 42 the player is 40 units from the lily at z 2.
        Assert.Contains("light off",Run("build 2\nwalk 0 42\nframe\nshow"));SystemInfo.graphicsDeviceType=GraphicsDeviceType.Null;
        try{var output=Run(Open+"show");Assert.Contains("accepted",output);Assert.Contains("no light",output);}finally{SystemInfo.graphicsDeviceType=GraphicsDeviceType.Vulkan;}
    }
}
