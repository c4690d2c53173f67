// Stand-in for Unity's events, rendering enums and UI, and for TextMeshPro: values and callbacks only.
using System;
using UnityEngine;
using UnityEngine.Events;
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
    public class GraphicRaycaster:Component{}
    public class Slider:Component
    {
        private float current;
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
        public string text{get=>textComponent.text;set=>textComponent.text=value;}
        public void SetTextWithoutNotify(string value)=>text=value;
    }
}
