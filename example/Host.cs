// The host: it loads the plugin and plays the local player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jotunn.Managers;
using RunicLilyPads;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object=UnityEngine.Object;
public static class Host
{
    /// <summary>
    /// Runs once per process, so all runs share one plugin and one set of pieces. Plugin is added
    /// before the event fires because its Awake subscribes the builder.
    /// </summary>
    static Host(){new GameObject("BepInEx").AddComponent<Plugin>();PrefabManager.VanillaPrefabsAvailable();Player.m_localPlayer=new GameObject("Player").AddComponent<Player>();}
    public static void Main()=>Run(Console.In,Console.Out);
    public static void Run(TextReader input,TextWriter output)
    {
        foreach(var p in PieceManager.Instance.Pieces)
            output.WriteLine($"{p.Piece.m_name}: {p.PiecePrefab.name}, {p.PieceTable}, {p.Piece.m_category}, "+string.Join(", ",p.Piece.m_resources.Select(r=>$"{r.m_resItem} {r.m_amount}"+(r.m_recover?" recovered":""))));
        // The player starts at the origin with the cursor hidden and locked, which is the state a
        // closed menu must leave behind.
        var me=Player.m_localPlayer.transform;me.position=default;Cursor.visible=false;Cursor.lockState=CursorLockMode.Locked;
        GameObject lily=null,ward=null;var made=new List<GameObject>();
        for(string line;(line=input.ReadLine())!=null;)
        {
            // For "slide Lily size 2", rest is "Lily size 2" and F(a.Length-1) parses the last
            // word, 2.
            var a=line.Split(' ');var rest=line.Substring(a[0].Length).Trim();float F(int i)=>float.Parse(a[i]);
            switch(a[0])
            {
                case "build":made.Add(lily=Object.Instantiate(PrefabManager.Instance.GetPrefab("piece_arcanedecor_lily_arcane_00"+a[1])));
                    // With both coordinates, "build 1 1 2" places the lily at (1,0,2); otherwise
                    // it goes 2 units along z from the player.
                    lily.transform.position=a.Length>3?new Vector3(F(2),0,F(3)):me.position+new Vector3(0,0,2);break;
                case "hover":output.WriteLine(lily.GetComponent<Hoverable>().GetHoverText());break;
                case "use":output.WriteLine(lily.GetComponent<Interactable>().Interact(Player.m_localPlayer,rest=="hold",false)?"accepted":"refused");break;
                // The slider name is everything before the last word, so multi-word labels such as
                // Light distance work.
                case "slide":Find<Slider>(rest.Substring(0,rest.LastIndexOf(' '))).value=F(a.Length-1);break;
                case "hex":var box=Object.FindObjectsOfType<TMP_InputField>()[0];box.text=rest;box.onEndEdit.Invoke(rest);break;
                case "click":Find<Button>(rest).onClick.Invoke();break;
                // The key counts as pressed only until the end of the next frame.
                case "key":Input.pressed.Add(Enum.Parse<KeyCode>(rest));break;
                case "walk":me.position=new Vector3(F(1),0,F(2));break;
                // Any earlier ward is destroyed first; "on" places a new one at the current lily.
                case "ward":Object.Destroy(ward);if(rest=="on")made.Add(ward=new GameObject("Ward",typeof(PrivateArea)){transform={position=lily.transform.position}});break;
                case "remote":lily.GetComponent<ZNetView>().GetZDO().Set(a[1],F(2));break;
                // Each frame advances 0.1 s, so "frame 3" advances 0.3 s; without a count, one
                // frame runs.
                case "frame":for(int i=a.Length>1?int.Parse(a[1]):1;i>0;--i)Time.Frame(.1f);break;
                case "remove":Object.Destroy(lily);break;
                case "show":Show(lily,output);break;
            }
        }
        // Destroys what this run created, so the next run in the same process starts without old
        // lilies or wards.
        made.ForEach(Object.Destroy);
    }
    private static T Find<T>(string name)where T:Component=>Object.FindObjectsOfType<T>().First(c=>c.name==name);
    private static void Show(GameObject lily,TextWriter o)
    {
        if(lily)
        {
            // On the first renderer found, material slot 1 is read as the petals and slot 0 as the
            // centre.
            var r=lily.GetComponentsInChildren<MeshRenderer>()[0];var b=new MaterialPropertyBlock();r.GetPropertyBlock(b,1);var l=lily.GetComponentsInChildren<Light>().FirstOrDefault();
            o.Write($"scale {lily.transform.Find("lily_visual/floating_lily").localScale.x}\npetals {b.GetColor("_Color")} emission {b.GetColor("_EmissionColor")}");r.GetPropertyBlock(b,0);
            o.WriteLine($" centre {b.GetColor("_Color")}\nmaterials "+
                string.Join(", ",r.sharedMaterials.Select(m=>m.name))+(l?$"\nlight {(l.enabled?"on":"off")} {l.color} {l.intensity} {l.range}":"\nno light")+"\nzdo "+
                string.Join(", ",lily.GetComponent<ZNetView>().GetZDO().Floats));
        }
        // Each active Canvas, such as an open menu, prints its texts joined with bars.
        foreach(var menu in Object.FindObjectsOfType<Canvas>())o.WriteLine("menu "+string.Join(" | ",menu.GetComponentsInChildren<TMP_Text>().Select(t=>t.text)));
        o.WriteLine($"cursor {(Cursor.visible?"visible":"hidden")} {Cursor.lockState}");
    }
}
