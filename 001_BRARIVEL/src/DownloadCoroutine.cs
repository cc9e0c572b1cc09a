/*
 * Coroutine helpers that fetch a URL with WWW, report progress every frame and pass the result to
 * the callbacks in Params. The caching variant keys a file under cacheDir by a hash of the URL. It
 * delivers that file first if it exists and writes a successful download back to it.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class DownloadCoroutine
{
    public delegate string GetHash(string s);

    public class Params
    {
        public Action<WWW> didLoad = null;
        public Action<float> didProgress = null;
        public Action<byte[]> didCacheLoad = null;
        public GetHash getHash = null;
        public string url = string.Empty;
        public string cacheDir = string.Empty;
        public string oriHash = string.Empty;

        public string UrlHash
        {
            get
            {
                if (getHash != null)
                {
                    return getHash(url);
                }
                return string.Empty;
            }
        }

        public string CachePath
        {
            get
            {
                // With no getHash set, the hash is empty and the path is cacheDir followed by a
                // bare slash.
                return cacheDir + "/" + UrlHash;
            }
        }
    }
    public static IEnumerator Download(Params p)
    {
        WWW www = new WWW(p.url);
        while (!www.isDone)
        {
            if (p.didProgress != null)
                p.didProgress(www.progress);
            yield return null;
        }
        if (p.didLoad != null)
            p.didLoad(www);

        // The WWW is disposed right after didLoad returns, so callbacks must copy what they need
        // from it.
        if (www != null) www.Dispose();
    }

    public static IEnumerator DownloadAndCacheByMD5(Params p)
    {
        p.getHash = MD5.ComputeHash;
        return DownloadAndCache(p);
    }

    public static IEnumerator DownloadAndCache(Params p)
    {
        bool isError = false;
        if (File.Exists(p.CachePath))
        {
            byte[] bytes = File.ReadAllBytes(p.CachePath);
            if (bytes != null)
            {
                if (p.didCacheLoad != null)
                    p.didCacheLoad(bytes);
                // A cache hit is delivered and the coroutine yields true, but it then carries on
                // and downloads the URL anyway.
                yield return !isError;
            }
        }
        WWW www = new WWW(p.url);
        while (!www.isDone)
        {
            if (p.didProgress != null)
                p.didProgress(www.progress);
            yield return null;
        }

        // WWW ダウンロードが完了したら、コールバックを呼び出してみる
        if (p.didLoad != null)
            p.didLoad(www);
        // Only an error-free download replaces the cache file.
        if (www != null && www.error == null)
        {
            File.WriteAllBytes(p.CachePath, www.bytes);
        }
        
        if (www != null) www.Dispose();

        yield return !isError;
    }
}
