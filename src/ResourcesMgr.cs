/*
 * Keeps two static caches for Unity assets: objects loaded with Resources.Load, tracked by a
 * per-name reference count so each load must be matched by an unload, and AssetBundles read from
 * the streaming assets folder, keyed by file name. Bundle loading runs as a coroutine that must
 * finish before GetAssetBundle or GetAllAssetBundle can find the bundle; both log an error and
 * return null otherwise. UnLoadAll drains every counted resource, then asks Unity and the .NET
 * collector to free memory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Ire
{
    public class ResourcesMgr
    {
        private static string url = string.Empty;
        public static string version;

        /// <summary>
        /// Maps a resource name to the loaded object and its count; only assets that are not
        /// GameObjects are stored here.
        /// </summary>
        private static Dictionary<string, ResourceInfo> resources = new Dictionary<string, ResourceInfo>();
        /// <summary>
        /// Maps a bundle key, the file name appended to URL, to the opened bundle; an entry exists
        /// only after a successful load.
        /// </summary>
        private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		public static bool isInitialize = false;

        /// <summary>
        /// Built on each access by joining the streaming assets path with the fixed Android bundle
        /// folder; LoadAssetBundle appends the key to it to form the bundle path.
        /// </summary>
        public static string URL { get { return Util.AppendString(Application.streamingAssetsPath, "/AssetBundle/Android/"); } }

        /// <summary>
        /// Sets the flag and yields a single frame, so a caller running this as a coroutine resumes
        /// on the next frame.
        /// </summary>
        public static IEnumerator Initialize()
        {
			isInitialize = true;
            yield return null;
        }

        #region resource
        /// <summary>
        /// Returns the cached object and adds one reference when the name is known; otherwise loads
        /// it, stores it with a count of 1 and returns it. GameObjects are returned without being
        /// cached, so they have no count: GetRefCount gives -1 for them and UnLoadResource only
        /// logs a warning. Returns null and logs an error when nothing is found.
        /// </summary>
        public static Object LoadResource(string resourceName)
        {
            ResourceInfo ri = new ResourceInfo();

            if (resources.ContainsKey(resourceName))
            {
                // ResourceInfo is a struct, so the incremented copy must be written back to the
                // dictionary or the stored count would not change.
                ri = resources[resourceName];
                ri.references++;
                resources[resourceName] = ri;
            }
            else
            {
                Object resource = Resources.Load(resourceName);

                if (resource != null)
                {
                    // can't use unload in GameObject 
                    if (resource.GetType() == typeof(GameObject))
                    {
                        return resource;
                    }

                    ri = new ResourceInfo();
                    ri.resource = resource;
                    ri.references = 1;
                    resources.Add(resourceName, ri);
                }
                else
                {
                    GameCore.LogError(Util.AppendString("Can't found resources : ", resourceName));
                    return null;
                }
            }

            return ri.resource;
        }

        /// <summary>
        /// Each call removes one reference, and the call that takes the count from 1 to 0 unloads
        /// the asset and drops the entry. Example: after three LoadResource calls, the first two
        /// unloads leave counts 2 and 1, and the third frees the asset.
        /// </summary>
        public static void UnLoadResource(string resourceName)
        {
            if (resources.ContainsKey(resourceName))
            {
                ResourceInfo ri = resources[resourceName];

                if (ri.references > 1)
                {
                    ri.references--;
                    resources[resourceName] = ri;
                }
                else
                {
                    Resources.UnloadAsset(ri.resource);
                    ri.resource = null;
                    resources.Remove(resourceName);
                }
            }
            else
            {
                GameCore.LogWarning(Util.AppendString("Can't found resources : ", resourceName));
            }
        }

        public static int GetRefCount(string resourceName)
        {
            if (resources.ContainsKey(resourceName))
            {
                return resources[resourceName].references;
            }

            // -1 marks a name that is not cached, which also covers GameObjects returned by
            // LoadResource.
            return -1;
        }

        public static void UnLoadAll()
        {
            // Keys are copied first because UnLoadResource removes entries, and removing from a
            // dictionary while enumerating it throws.
            List<string> keys = new List<string>();

            foreach (var kv in resources)
            {
                keys.Add(kv.Key);
            }

            int count = keys.Count;
            for (int i = 0; i < count; i++)
            {
                string key = keys[i];
                GameCore.LogWarning(Util.AppendString("***Exist not unloaded resource*** name : ", key, ", refrences : ", resources[key].references));
                // Calls UnLoadResource once per remaining reference until the entry is gone; a
                // count of 2, for example, takes two calls.
                while (resources.ContainsKey(key))
                {
                    UnLoadResource(key);
                }
            }

            resources.Clear();

            Resources.UnloadUnusedAssets();
            System.GC.Collect();    // GC강제호출(성능에 문제 있지만 메모리문제로 우선 사용.)
        }

        /// <summary>
        /// Value type, so every change to a stored entry has to be assigned back through the
        /// dictionary indexer.
        /// </summary>
        private struct ResourceInfo
        {
            public Object resource;
            public int references;
        }
        #endregion  // resource

		#region AssetBundle

        /// <summary>
        /// Coroutine that does nothing if the key is already cached. Otherwise it requests the path
        /// and version from Unity's cache, waits for the request, and adds the bundle only when
        /// there is no error and the request is done. Failures are logged and leave no entry, so a
        /// later call tries again. The request is disposed in every case, while the bundle stays
        /// open in the cache.
        /// </summary>
        public static IEnumerator LoadAssetBundle(string key, int version)
        {
            if (!bundles.ContainsKey(key))
            {
                WWW www_bundle = null;

				string path = Util.AppendString(URL, key);

				www_bundle = WWW.LoadFromCacheOrDownload(path, version);

				yield return www_bundle;
				
                if (string.IsNullOrEmpty(www_bundle.error))
                {
                    if (www_bundle.isDone)
                    {
                        GameCore.LogDebug(Util.AppendString("Bundle download success : ", path));
                        AssetBundle bundle = www_bundle.assetBundle;
                        bundles.Add(key, bundle);
                    }
                    else
                    {
                        GameCore.LogError(Util.AppendString(key, " bundle download fail : ", www_bundle.error));
                    }
                }
                else
                {
                    GameCore.LogError(Util.AppendString(key, " bundle download error : ", www_bundle.error));
                }
                www_bundle.Dispose();
            }
        }

		/// <summary>
		/// Follows the same steps as the overload above, passing cache version 0 to
		/// LoadFromCacheOrDownload.
		/// </summary>
		public static IEnumerator LoadAssetBundle(string key)
		{
			if (!bundles.ContainsKey(key))
			{
				WWW www_bundle = null;

				string path = Util.AppendString(URL, key);

				www_bundle = WWW.LoadFromCacheOrDownload(path, 0);

				yield return www_bundle;
				
				if (string.IsNullOrEmpty(www_bundle.error))
				{
					if (www_bundle.isDone)
					{
						GameCore.LogDebug(Util.AppendString("Bundle download success : ", path));
						AssetBundle bundle = www_bundle.assetBundle;
						bundles.Add(key, bundle);
					}
					else
					{
						GameCore.LogError(Util.AppendString(key, " bundle download fail : ", www_bundle.error));
					}
				}
				else
				{
					GameCore.LogError(Util.AppendString(key, " bundle download error : ", www_bundle.error));
				}
				www_bundle.Dispose();
			}
		}

        /// <summary>
        /// Loads every asset in a bundle that is already cached; logs an error and returns null
        /// when the key has not been loaded.
        /// </summary>
        public static Object[] GetAllAssetBundle(string key)
        {
            AssetBundle bundle = null;

            if (bundles.TryGetValue(key, out bundle))
            {
                return bundle.LoadAllAssets();
            }

            GameCore.LogError(Util.AppendString("not exist : ", key));

            return null;
        }

        /// <summary>
        /// Loads one named asset from a cached bundle. The key must have been loaded by
        /// LoadAssetBundle first, or null is returned.
        /// </summary>
        public static Object GetAssetBundle(string key, string bundle_name)
        {
            AssetBundle bundle = null;

            if (bundles.TryGetValue(key, out bundle))
            {
                return bundle.LoadAsset(bundle_name);
            }

            GameCore.LogError(Util.AppendString("not exist : ", key));
            
            return null;
        }

        /// <summary>
        /// Unload(true) also destroys the objects already loaded from the bundle, so anything
        /// obtained through GetAssetBundle becomes invalid; unknown keys are ignored.
        /// </summary>
        public static void UnloadAssetBundle(string key)
        {
            AssetBundle bundle = null;

            if (bundles.TryGetValue(key, out bundle))
            {
                GameCore.LogDebug(Util.AppendString("Bundle unload : ", key));
                bundle.Unload(true);
                bundle = null;
                bundles.Remove(key);
            }
        }

		#endregion
	}
}
