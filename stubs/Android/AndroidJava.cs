// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and the game's Android activity:
// no ads, no videos, no network, billing always unpaid. Answers go back as UnitySendMessage does,
// GameObject.Find(objectName).SendMessage(method, text), at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() { }
        public virtual void Call(string methodName, params object[] args) { }
        public virtual T Call<T>(string methodName, params object[] args) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject { return (T)(AndroidJavaObject)AndroidActivity.current; }
    }

    /// <summary>The activity stand-in. A test may set the channel and the connection, and read the calls made.</summary>
    public class AndroidActivity : AndroidJavaObject
    {
        internal static readonly AndroidActivity current = new AndroidActivity();
        public static int channelId;
        public static bool hasInternetConnection;
        /// <summary>Every call the game made, as "name(arg, ...)".</summary>
        public static readonly List<string> calls = new List<string>();
        /// <summary>The status text the billing stand-in sends for a purchase that was not paid (a language key).</summary>
        public const string NotPaid = "Pay.NotPaid";

        public static void Reset() { channelId = 0; hasInternetConnection = false; calls.Clear(); }

        static void Answer(string method, string text) { Engine.Later(() => GameObject.Find("GlobalObject")?.SendMessage(method, text)); }

        public override void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")");
            switch (methodName)
            {
                case "showPolicy": Answer("OnPolicyDidClosed", ""); break;
                case "purchase":
                case "restore": Answer("OnRemoveAdsFinished", "no"); break;
                case "pay": Answer("OnPricePaid", NotPaid); break;
            }
        }

        public override T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            object answer;
            switch (methodName)
            {
                case "getChannelId": answer = channelId; break;
                case "isSimpleChinese":
                    var l = Application.systemLanguage;
                    answer = l == SystemLanguage.ChineseSimplified || l == SystemLanguage.Chinese; break;
                case "hasInternetConnection": answer = hasInternetConnection; break;
                default: answer = default(T); break;
            }
            return (T)answer;
        }
    }
}
