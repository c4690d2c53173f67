/*
 * Adds three buildable lily pieces cloned from existing white lily prefabs. Each flower mesh is
 * split into a center submesh and a petal submesh by sampling an embedded texture. Each clone gets
 * a component that tints and lights its own petals, adds a point light and scales the model.
 * Settings live in the piece's ZDO and are reloaded whenever its data revision changes. Pressing E
 * opens a menu that previews edits live: Save writes them once this client owns the object, giving
 * up after five seconds, while Cancel, Escape or walking away restores the stored values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Jotunn.Entities;
using Jotunn.Configs;
using Jotunn.Managers;
using Jotunn.Utils;
namespace RunicLilyPads
{
    public sealed class ArcaneLily : MonoBehaviour, Hoverable, Interactable
    {
        /// <summary>
        /// The lily whose menu is open; Open cancels any other one first, so at most one lily menu
        /// exists at a time.
        /// </summary>
        private static ArcaneLily active;
        private ZNetView view;
        private Transform visual;
        private MeshRenderer flower;
        private Light lamp;
        private MaterialPropertyBlock block;
        /// <summary>
        /// Revision of the ZDO data last loaded or written; Update reloads only when the ZDO
        /// reports a different revision.
        /// </summary>
        private uint revision=uint.MaxValue;
        /// <summary>
        /// nextCheck throttles polling in Update; deadline limits how long a pending save waits for
        /// ownership.
        /// </summary>
        private float nextCheck, deadline;
        private float size=1, glow=1.5f, brightness=.8f, range=3;
        private Color color=new(.7f,.45f,1);
        /// <summary>
        /// pending marks a save still waiting for ownership; oldVisible and oldLock hold the cursor
        /// state to restore on Close.
        /// </summary>
        private bool pending,oldVisible;
        private CursorLockMode oldLock;
        private PondMenu menu;
        private Canvas canvas;
        private Slider red,green,blue;
        private TMP_InputField hex;
        private TMP_Text swatch;
        /// <summary>
        /// Set while SetHex moves the sliders, so their callbacks skip Tint and it runs once
        /// afterwards.
        /// </summary>
        private bool refreshing;
        internal static void Register()
        {
            string[] names=["Arcane Lily Bud","Arcane Lily Bloom","Arcane Lily Full Bloom"];
            for(int i=1;i<=3;++i)
            {
                // For i = 1 the id is "whitelilly_001"; the same id names the child model, the
                // garden model data and the embedded jpg.
                var id="whitelilly_00"+i;
                var original=PrefabManager.Instance.GetPrefab("piece_arcanedecor_lily_white_00"+i);
                var clone=PrefabManager.Instance.CreateClonedPrefab("piece_arcanedecor_lily_arcane_00"+i,original);
                UnityEngine.Object.DestroyImmediate(clone.GetComponent<GardenFlowerScale>());
                Transform lily=clone.transform.Find("lily_visual/floating_lily");
                // Base scale of 0.5, which Apply multiplies by the per-lily size.
                lily.localScale=Vector3.one*.5f;
                Transform model=lily.Find(id);
                GardenModels.Data data=GardenModels.Load(id);
                var image=new Texture2D(2,2);
                using(var stream=typeof(Plugin).Assembly.GetManifestResourceStream("WaterGardens.Models."+id+".jpg"))
                using(var memory=new MemoryStream())
                {
                    stream.CopyTo(memory);ImageConversion.LoadImage(image,memory.ToArray(),false);
                }
                // Instantiating the mesh gives a copy, so the new submesh layout is not written
                // into the shared source mesh.
                Mesh mesh=UnityEngine.Object.Instantiate(data.Mesh);
                var uvs=mesh.uv;var triangles=mesh.triangles;
                var petals=new List<int>();var center=new List<int>();
                // Samples the texture at each triangle's UV centroid. For example (0.8, 0.7, 0.5)
                // passes every test, including 0.5 > 0.384, and becomes petal. (0.9, 0.8, 0.35)
                // fails 0.35 > 0.432 and becomes center.
                for(int v=0;v<triangles.Length;v+=3)
                {
                    Vector2 mid=(uvs[triangles[v]]+uvs[triangles[v+1]]+uvs[triangles[v+2]])/3;
                    Color c=image.GetPixelBilinear(mid.x,mid.y);
                    (c.r>.58f&&c.g>.48f&&c.b>.32f&&c.b>c.r*.48f?petals:center).AddRange(new[]{triangles[v],triangles[v+1],triangles[v+2]});
                }
                UnityEngine.Object.Destroy(image);
                // Registration stops here rather than producing a lily with an empty petal submesh
                // to tint.
                if(petals.Count==0)throw new InvalidDataException("No lily petals "+id);
                // Submesh order must match the material order below and index 1 used by
                // SetPropertyBlock in Apply.
                mesh.subMeshCount=2;mesh.SetTriangles(center,0);mesh.SetTriangles(petals,1);
                model.GetComponent<MeshFilter>().sharedMesh=mesh;
                // The petal material emits its own main texture at white, so the per-instance
                // _EmissionColor in Apply sets the glow color.
                Material petal=new(data.Material){name=id+" arcane petals",enableInstancing=true};
                petal.SetTexture("_EmissiveTex",data.Material.mainTexture);
                petal.SetColor("_EmissionColor",Color.white);
                model.GetComponent<MeshRenderer>().sharedMaterials=new[]{data.Material,petal};
                clone.AddComponent<ArcaneLily>();
                GardenIcons.Assign(clone,clone.transform.Find("lily_visual").gameObject,true,1f);
                var config=new PieceConfig{Name=names[i-1],Description="A floating lily with its own color, glow, light and size. Press E to configure.",PieceTable="Hammer",Category="Water Garden"};
                config.AddRequirement("Wood",2,true);config.AddRequirement("Dandelion",1,true);
                // A failed AddPiece throws with the clone name instead of leaving the piece
                // missing from the hammer.
                if(!PieceManager.Instance.AddPiece(new CustomPiece(clone,false,config)))throw new Exception(clone.name);
            }
        }
        /// <summary>
        /// Runs once the piece exists: finds the flower renderer, creates the light, loads settings
        /// and applies them.
        /// </summary>
        private void Start()
        {
            view=GetComponent<ZNetView>();visual=transform.Find("lily_visual/floating_lily");
            foreach(var mesh in visual.GetComponentsInChildren<MeshRenderer>())if(mesh.name.StartsWith("whitelilly_")){flower=mesh;break;}
            block=new MaterialPropertyBlock();
            // The light is skipped when there is no graphics device, so every later light use
            // checks lamp first.
            if(SystemInfo.graphicsDeviceType!=GraphicsDeviceType.Null)
            {
                var lightObject=new GameObject("Arcane lily light");
                lightObject.transform.SetParent(flower.transform,false);
                // Places the light at the mesh bounds center, in the flower's local space.
                lightObject.transform.localPosition=flower.GetComponent<MeshFilter>().sharedMesh.bounds.center;
                lamp=lightObject.AddComponent<Light>();
                lamp.type=LightType.Point;lamp.shadows=LightShadows.None;lamp.renderMode=LightRenderMode.Auto;
            }
            // The instance ID modulo 251 staggers the first poll by 0 to 0.25 s, so many lilies do
            // not all poll on the same frame.
            Load();Apply();nextCheck=Time.unscaledTime+Mathf.Abs(GetInstanceID()%251)/1000f;
        }
        /// <summary>
        /// Non-finite values fall back to the default and others are clamped; for example Clean(5,
        /// .25f, 2, 1) is 2.
        /// </summary>
        private static float Clean(float v,float min,float max,float fallback){return float.IsNaN(v)||float.IsInfinity(v)?fallback:Mathf.Clamp(v,min,max);}
        /// <summary>
        /// Editing needs a valid network view, the local player within 8 m, and ward access at the
        /// lily.
        /// </summary>
        private bool CanEdit(){return view&&view.IsValid()&&Player.m_localPlayer&&Vector3.Distance(Player.m_localPlayer.transform.position,transform.position)<8&&PrivateArea.CheckAccess(transform.position,0,false,false);}
        /// <summary>
        /// Reads every setting with its default, clamps it, then records the revision so Update
        /// does not reload the same data.
        /// </summary>
        private void Load()
        {
            var z=view?view.GetZDO():null;if(z==null)return;
            size=Clean(z.GetFloat("wg_lily_size",1),.25f,2f,1);
            glow=Clean(z.GetFloat("wg_lily_glow",1.5f),0,8,1.5f);
            brightness=Clean(z.GetFloat("wg_lily_light",.8f),0,3,.8f);
            range=Clean(z.GetFloat("wg_lily_range",3),1,6,3);
            color=new Color(Clean(z.GetFloat("wg_lily_r",.7f),0,1,.7f),Clean(z.GetFloat("wg_lily_g",.45f),0,1,.45f),Clean(z.GetFloat("wg_lily_b",1),0,1,1));
            revision=z.DataRevision;
        }
        private void Apply()
        {
            if(!flower)return;
            // Size 2 gives a visual scale of 0.5 × 2 = 1.
            visual.localScale=Vector3.one*(.5f*size);
            block.SetColor("_Color",color);block.SetColor("_EmissionColor",color*glow);
            // Only submesh 1, the petals, gets the tint; the center keeps its plain material.
            flower.SetPropertyBlock(block,1);
            if(lamp)
            {
                lamp.color=color;lamp.intensity=brightness;lamp.range=range;
                RefreshLight();
            }
        }
        /// <summary>
        /// 1600 is 40 squared, so the light is on only within 40 m of the local player and when
        /// brightness is above zero.
        /// </summary>
        private void RefreshLight(){if(lamp)lamp.enabled=brightness>0&&Player.m_localPlayer&&(Player.m_localPlayer.transform.position-transform.position).sqrMagnitude<1600;}
        private void Update()
        {
            // Open menus close on Escape, on losing edit rights, or when another garden editor
            // opens.
            if(menu!=null&&(!CanEdit()||Input.GetKeyDown(KeyCode.Escape)||GardenEditor.IsOpen||FeatureEditor.IsOpen||GardenTreeEditor.IsOpen))Cancel();
            if(pending)
            {
                // If edit rights are lost or five seconds pass without ownership, the save is
                // dropped and stored values replace the preview.
                if(!CanEdit()||Time.unscaledTime>deadline){pending=false;Load();Apply();}
                else if(view.IsOwner()){Write();pending=false;}
            }
            if(Time.unscaledTime<nextCheck)return;
            nextCheck=Time.unscaledTime+.25f;
            // Polls four times a second but skips reloading while a menu or pending save holds
            // unsaved values.
            if(view&&view.IsValid()&&menu==null&&!pending&&view.GetZDO().DataRevision!=revision){Load();Apply();}
            RefreshLight();
        }
        private void Write()
        {
            ZDO z=view.GetZDO();
            z.Set("wg_lily_size",size);z.Set("wg_lily_glow",glow);z.Set("wg_lily_light",brightness);z.Set("wg_lily_range",range);
            z.Set("wg_lily_r",color.r);z.Set("wg_lily_g",color.g);z.Set("wg_lily_b",color.b);
            // Recording the revision after writing keeps this lily's own write from looking like a
            // remote change.
            revision=z.DataRevision;
        }
        private void Save()
        {
            if(!CanEdit())return;pending=true;deadline=Time.unscaledTime+5;
            // Ownership may not arrive at once; if not, pending lets Update write on a later
            // frame.
            view.ClaimOwnership();if(view.IsOwner()){Write();pending=false;}
            Close();
        }
        /// <summary>
        /// Reloading from the ZDO undoes the live previews made by the sliders.
        /// </summary>
        private void Cancel(){Close();Load();Apply();}
        private void Close()
        {
            menu?.Dispose();menu=null;
            // Only the active lily restores the cursor, so closing a stale menu cannot overwrite
            // another menu's saved state.
            if(active==this){active=null;Cursor.visible=oldVisible;Cursor.lockState=oldLock;}
            canvas=null;hex=null;swatch=null;red=green=blue=null;
        }
        public string GetHoverName()=>GetComponent<Piece>().m_name;
        public string GetHoverText()=>GetHoverName()+"\n[<color=yellow><b>E</b></color>] Configure lily";
        public float GetHoverOffset()=>0;
        public bool UseItem(Humanoid user,ItemDrop.ItemData item)=>false;
        public bool Interact(Humanoid user,bool hold,bool alt)
        {
            // Ignores holds, other players, lilies with a pending save, and times when another
            // garden menu is open.
            if(hold||user!=Player.m_localPlayer||!CanEdit()||pending||GardenMenuCursor.IsOpen)return false;Open();return true;
        }
        private void Open()
        {
            // Load runs first so the menu starts from stored values rather than an earlier unsaved
            // preview.
            if(active)active.Cancel();Load();oldVisible=Cursor.visible;oldLock=Cursor.lockState;active=this;
            menu=new PondMenu(740);
            canvas=menu.Heading(GetHoverName().ToUpperInvariant(),18,30,40).canvas;
            menu.Heading("Only this lily changes. Escape cancels.",64,18,28);
            float y=106;
            menu.Range("Lily size",.25f,2,size,SetSize,SizeText,ref y);
            // The colour sliders are kept so SetHex can move them to a parsed colour.
            menu.Range("Red",0,1,color.r,SetRed,RedText,ref y);red=FindSlider("Red");
            menu.Range("Green",0,1,color.g,SetGreen,GreenText,ref y);green=FindSlider("Green");
            menu.Range("Blue",0,1,color.b,SetBlue,BlueText,ref y);blue=FindSlider("Blue");
            swatch=menu.Heading("COLOR",y,20,30);y+=36;
            MakeHex(y);y+=44;
            menu.Range("Petal glow",0,8,glow,SetGlow,GlowText,ref y);
            menu.Range("Light brightness",0,3,brightness,SetLight,LightText,ref y);
            menu.Range("Light distance",1,6,range,SetRange,RangeText,ref y);
            menu.Heading("Set brightness to 0 to turn off the light.",y,18,28);y+=36;
            menu.Action("Save lily",y,Save);menu.Action("Cancel",y+46,Cancel);
            // Gives every slider a 14-unit handle and no extra fill width.
            foreach(var slider in canvas.GetComponentsInChildren<Slider>())
            {
                slider.handleRect.sizeDelta=new Vector2(14,0);slider.fillRect.sizeDelta=Vector2.zero;
            }
            RefreshColor();
        }
        private Slider FindSlider(string name)
        {
            foreach(var slider in canvas.GetComponentsInChildren<Slider>())if(slider.name==name)return slider;
            return null;
        }
        private void MakeHex(float y)
        {
            // An empty heading supplies the text component, which is moved inside a new input box.
            var text=menu.Heading("",y,20,32);
            var box=new GameObject("Hex color",typeof(RectTransform),typeof(Image),typeof(TMP_InputField));
            var rect=box.GetComponent<RectTransform>();rect.SetParent(text.transform.parent,false);
            rect.anchorMin=rect.anchorMax=rect.pivot=new Vector2(0,1);rect.anchoredPosition=new Vector2(22,-y);
            rect.sizeDelta=new Vector2(536,32);box.GetComponent<Image>().color=new Color(.12f,.14f,.14f);
            text.transform.SetParent(rect,false);text.rectTransform.anchoredPosition=Vector2.zero;
            // Seven characters fit '#' plus six hex digits.
            hex=box.GetComponent<TMP_InputField>();hex.textViewport=rect;hex.textComponent=text;hex.characterLimit=7;
            hex.onEndEdit.AddListener(SetHex);
        }
        private void RefreshColor()
        {
            // ToHtmlStringRGB drops alpha; for example magenta (1, 0, 1) shows as "COLOR:
            // #FF00FF".
            if(swatch){swatch.text="COLOR: #"+ColorUtility.ToHtmlStringRGB(color);swatch.color=color;}
            if(hex)hex.SetTextWithoutNotify("#"+ColorUtility.ToHtmlStringRGB(color));
        }
        private void Tint(){Apply();RefreshColor();}
        private void SetHex(string value)
        {
            // Accepts input with or without '#'; any parsed alpha is dropped.
            if(ColorUtility.TryParseHtmlString(value.StartsWith("#")?value:"#"+value,out Color parsed))
            {
                color=new Color(parsed.r,parsed.g,parsed.b);refreshing=true;
                if(red)red.value=color.r;if(green)green.value=color.g;if(blue)blue.value=color.b;
                refreshing=false;Tint();
            }
            else RefreshColor();
        }
        private void SetSize(float v){size=Clean(v,.25f,2,1);Apply();}
        private void SetGlow(float v){glow=Clean(v,0,8,1.5f);Apply();}
        private void SetLight(float v){brightness=Clean(v,0,3,.8f);Apply();}
        private void SetRange(float v){range=Clean(v,1,6,3);Apply();}
        private void SetRed(float v){color.r=v;if(!refreshing)Tint();}
        private void SetGreen(float v){color.g=v;if(!refreshing)Tint();}
        private void SetBlue(float v){color.b=v;if(!refreshing)Tint();}
        /// <summary>
        /// A size of 0.25 shows as "25%".
        /// </summary>
        private string SizeText()=>Mathf.RoundToInt(size*100)+"%";
        /// <summary>
        /// Shown on a 0–255 scale, so 1 shows as "255".
        /// </summary>
        private string RedText()=>Mathf.RoundToInt(color.r*255).ToString();
        private string GreenText()=>Mathf.RoundToInt(color.g*255).ToString();
        private string BlueText()=>Mathf.RoundToInt(color.b*255).ToString();
        private string GlowText()=>glow.ToString("0.0");
        private string LightText()=>brightness.ToString("0.0");
        private string RangeText()=>range.ToString("0.0")+" m";
        /// <summary>
        /// Cancels an open menu so the cursor is restored and the unsaved preview discarded.
        /// </summary>
        private void OnDisable(){if(menu!=null)Cancel();}
        private void OnDestroy()=>Close();
    }
}
