using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace RunicLilyPads
{
    /// <summary>
    /// A screen menu: its own Canvas with one panel, filled top-down. It frees the cursor; its owner restores it.
    /// </summary>
    public sealed class PondMenu:IDisposable
    {
        private readonly GameObject root=new("Pond menu",typeof(Canvas),typeof(GraphicRaycaster));
        private readonly RectTransform panel;
        public PondMenu(float height)
        {
            panel=Place("Panel",root.transform,40,40,580,height,typeof(Image));panel.GetComponent<Image>().color=new Color(0,0,0,.9f);
            Cursor.visible=true;Cursor.lockState=CursorLockMode.None;
        }
        // A rect at x across and y down from its parent's top left.
        private static RectTransform Place(string name,Transform parent,float x,float y,float width,float height,params Type[] types)
        {
            var rect=(RectTransform)new GameObject(name,types.Prepend(typeof(RectTransform)).ToArray()).transform;
            rect.SetParent(parent,false);rect.anchorMin=rect.anchorMax=rect.pivot=new Vector2(0,1);
            rect.anchoredPosition=new Vector2(x,-y);rect.sizeDelta=new Vector2(width,height);return rect;
        }
        private static TMP_Text Text(string text,Transform parent,float x,float y,float width,float height,float size)
        {
            var label=Place(text,parent,x,y,width,height,typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();label.text=text;label.fontSize=size;return label;
        }
        public TMP_Text Heading(string text,float y,float size,float height)=>Text(text,panel,22,y,536,height,size);
        /// <summary>A labelled slider named after its label: each change calls set, then rewrites the value label.</summary>
        public void Range(string label,float min,float max,float value,Action<float> set,Func<string> text,ref float y)
        {
            Text(label,panel,22,y,170,28,18);var shown=Text("",panel,470,y,88,28,18);
            var slider=Place(label,panel,196,y+6,264,16,typeof(Slider)).GetComponent<Slider>();
            slider.fillRect=Place("Fill",slider.transform,0,0,0,16,typeof(Image));slider.handleRect=Place("Handle",slider.transform,0,0,14,16,typeof(Image));
            // Min and max come first, or the value would be clamped to the default range.
            slider.minValue=min;slider.maxValue=max;slider.value=value;shown.text=text();
            slider.onValueChanged.AddListener(v=>{set(v);shown.text=text();});y+=34;
        }
        public void Action(string label,float y,UnityAction action)
        {
            var button=Place(label,panel,22,y,536,38,typeof(Image),typeof(Button));button.GetComponent<Button>().onClick.AddListener(action);
            Text(label,button,0,0,536,38,20);
        }
        public void Dispose()=>UnityEngine.Object.Destroy(root);
    }
}
