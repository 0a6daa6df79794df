// Plugin stand-in: ShareSDK (cn.sharesdk.unity3d; the share component on the "ShareSDK" object): every share succeeds.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        // Field name -> value, as the native side receives it.
        public readonly Hashtable content = new Hashtable();

        public void SetText(string text)
        {
            content["text"] = text;
        }

        public void SetImageUrl(string url)
        {
            content["imageUrl"] = url;
        }

        public void SetTitle(string title)
        {
            content["title"] = title;
        }

        public void SetTitleUrl(string url)
        {
            content["titleUrl"] = url;
        }

        public void SetSite(string site)
        {
            content["site"] = site;
        }

        public void SetSiteUrl(string url)
        {
            content["siteUrl"] = url;
        }

        public void SetUrl(string url)
        {
            content["url"] = url;
        }

        public void SetComment(string comment)
        {
            content["comment"] = comment;
        }

        public void SetMusicUrl(string url)
        {
            content["musicUrl"] = url;
        }

        public void SetShareType(int type)
        {
            content["shareType"] = type;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler authHandler;
        public EventHandler shareHandler;
        private int lastReqID;

        // The player would pick a platform from the list; here the first one, WeChat, is picked and the share succeeds.
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            return ShareContent(platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat, content);
        }

        // Answers shareHandler with Success on the next frame.
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++lastReqID;
            Debug.Log("ShareSDK: share to " + platform + ": " + MiniJSON_U8.Json.Serialize(content.content));
            NativeBridge.Later(delegate
            {
                if (this != null && shareHandler != null)
                {
                    shareHandler(reqID, ResponseState.Success, platform, new Hashtable());
                }
            });
            return reqID;
        }
    }
}
