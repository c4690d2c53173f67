/*
 * Builds a simple screen menu: a canvas holding one panel, into which callers place headings,
 * slider rows and buttons by their offset from the top. Range advances a y value held by the
 * caller, so successive rows stack 34 units apart. Creating a menu frees the cursor, and disposing
 * it destroys the canvas and everything under it.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace RunicLilyPads
{
    // A menu on its own Canvas, filled top-down; it frees the cursor, which its owner restores.
    public sealed class PondMenu:IDisposable
    {
        private readonly GameObject root=new("Pond menu",typeof(Canvas));
        private readonly RectTransform panel;
        public PondMenu(float height){panel=Place("Panel",root.transform,40,40,580,height,typeof(Image));Cursor.visible=true;Cursor.lockState=CursorLockMode.None;}
        private static RectTransform Place(string name,Transform parent,float x,float y,float width,float height,params Type[] types)
        {
            var rect=(RectTransform)new GameObject(name,types.Prepend(typeof(RectTransform)).ToArray()).transform;rect.SetParent(parent,false);
            // Anchors and pivot at the top-left corner make (x,-y) an offset of x to the right and
            // y down from the parent's top-left.
            rect.anchorMin=rect.anchorMax=rect.pivot=new Vector2(0,1);rect.anchoredPosition=new Vector2(x,-y);rect.sizeDelta=new Vector2(width,height);return rect;
        }
        private static TMP_Text Text(string text,Transform parent,float x,float y,float width,float height,float size)
        {
            var label=Place(text,parent,x,y,width,height,typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();label.text=text;label.fontSize=size;return label;
        }
        /// <summary>
        /// 22 + 536 leaves a margin of 22 on each side of the 580-wide panel.
        /// </summary>
        public TMP_Text Heading(string text,float y,float size,float height)=>Text(text,panel,22,y,536,height,size);
        public void Range(string label,float min,float max,float value,Action<float> set,Func<string> text,ref float y)
        {
            // On one row, the label spans 22-192, the slider 196-460 and the value text 470-558.
            Text(label,panel,22,y,170,28,18);var shown=Text("",panel,470,y,88,28,18);
            var slider=Place(label,panel,196,y+6,264,16,typeof(Slider)).GetComponent<Slider>();
            slider.fillRect=Place("Fill",slider.transform,0,0,0,16);slider.handleRect=Place("Handle",slider.transform,0,0,14,16);
            // Min and max before the value, which they clamp.
            slider.minValue=min;slider.maxValue=max;slider.value=value;shown.text=text();
            // The listener is added after the initial value is set, so opening the menu does not
            // call set.
            slider.onValueChanged.AddListener(v=>{set(v);shown.text=text();});y+=34;
        }
        public void Action(string label,float y,UnityAction action)
        {
            var button=Place(label,panel,22,y,536,38,typeof(Image),typeof(Button));button.GetComponent<Button>().onClick.AddListener(action);Text(label,button,0,0,536,38,20);
        }
        public void Dispose()=>UnityEngine.Object.Destroy(root);
    }
}
