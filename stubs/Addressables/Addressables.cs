// Stand-in for Unity's Addressables and ResourceManager (no asset bundles here): a host-filled catalog of assets, prefab factories and scene names; results come on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets {
    public static class Addressables {
        static readonly Dictionary<string, object> catalog = new Dictionary<string, object>();

        public static ResourceManager ResourceManager { get; } = new ResourceManager();

        /// <summary>Host: a catalog entry, a UnityEngine.Object asset or a Func&lt;GameObject&gt; prefab factory. Scene keys are EngineHost scene names.</summary>
        public static void Register(string key, object asset) => catalog[key] = asset;

        static object Find(object key, Type type) {
            if (key is AssetReference r) key = r.RuntimeKey;
            var asset = key is string s && catalog.TryGetValue(s, out var a) ? a : key;
            if (type.IsInstanceOfType(asset)) return asset;
            Debug.LogError("InvalidKeyException: no " + type.Name + " for key '" + key + "'");
            return null;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) {
            var asset = Find(key, typeof(TObject));
            return Op.Start<TObject>(null, () => asset);
        }

        /// <summary>The key names (or is) a Func&lt;GameObject&gt;; the result is the object it makes.</summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key) => Instantiate(key, null);

        internal static AsyncOperationHandle<GameObject> Instantiate(object key, Vector3? position) {
            var factory = (Func<GameObject>)Find(key, typeof(Func<GameObject>));
            var handle = Op.Start<GameObject>(null, () => {
                var go = factory?.Invoke();
                if (go != null && position.HasValue) go.transform.position = position.Value;
                return go;
            });
            handle.op.instance = true;
            return handle;
        }

        /// <summary>With activateOnLoad false the handle completes with the scene loaded but held; SceneInstance.ActivateAsync builds it.</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100) {
            var name = (key is AssetReference r ? r.RuntimeKey : key)?.ToString() ?? "";
            var ao = SceneManager.LoadSceneAsync(name, loadMode);
            if (ao != null) ao.allowSceneActivation = activateOnLoad;
            return Op.Start<SceneInstance>(() => ao == null || ao.isDone || ao.progress >= 0.9f, () => ao == null ? null : new SceneInstance { load = ao });
        }

        /// <summary>The handle becomes invalid; for an instantiated object it is destroyed.</summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => handle.op?.Release(true);
    }

    public class AssetReference {
        public AssetReference(string guid) { RuntimeKey = guid; }

        public object RuntimeKey { get; }
        public AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation) => Addressables.Instantiate(RuntimeKey, position);
    }
}

namespace UnityEngine.ResourceManagement {
    public class ResourceManager {
        /// <summary>One more Release is then needed before the handle becomes invalid.</summary>
        public void Acquire(AsyncOperationHandle handle) => handle.op.refs++;

        /// <summary>Instance handles whose object is gone or in that scene become invalid.</summary>
        public void CleanupSceneInstances(Scene scene) {
            foreach (var op in Op.instances.ToArray())
                if (!(op.result is GameObject go) || go == null || go.scene == scene) op.Release(false);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations {
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>A pending operation; Pump (on EngineHost.InputUpdate) finishes it on a later frame once ready() holds.</summary>
    internal class Op {
        static readonly List<Op> pending = new List<Op>();
        internal static readonly List<Op> instances = new List<Op>();
        internal readonly List<(Delegate key, Action call)> done = new List<(Delegate, Action)>();
        readonly int frame = Time.frameCount;
        Type type;
        Func<bool> ready;
        Func<object> make;
        internal object result;
        internal AsyncOperationStatus status;
        internal int refs = 1;
        internal bool instance;

        internal static AsyncOperationHandle<T> Start<T>(Func<bool> ready, Func<object> make) {
            var op = new Op { type = typeof(T), ready = ready, make = make };
            pending.Add(op);
            EngineHost.InputUpdate -= Pump;
            EngineHost.InputUpdate += Pump;
            return new AsyncOperationHandle<T> { op = op };
        }

        static void Pump() {
            foreach (var op in pending.ToArray()) {
                if (op.frame >= Time.frameCount || op.ready != null && !op.ready()) continue;
                pending.Remove(op);
                try { op.result = op.make(); }
                catch (Exception e) { Debug.LogException(e); }
                op.status = op.type.IsInstanceOfType(op.result) ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
                if (op.instance && op.result != null) instances.Add(op);
                foreach (var d in op.done.ToArray()) op.Call(d.call);
            }
        }

        internal void Call(Action call) {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void Release(bool destroy) {
            if (refs <= 0 || --refs > 0) return;
            instances.Remove(this);
            if (destroy && instance && result is GameObject go && go != null) Object.Destroy(go);
        }
    }

    public struct AsyncOperationHandle {
        internal Op op;
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator {
        internal Op op;

        public bool IsDone => Status != AsyncOperationStatus.None;
        public AsyncOperationStatus Status => op?.status ?? AsyncOperationStatus.None;
        public TObject Result => op?.result is TObject t ? t : default;
        public bool IsValid() => op != null && op.refs > 0;

        /// <summary>Subscribing after completion calls the handler at once.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed {
            add {
                var self = this;
                if (IsDone) op.Call(() => value(self));
                else op.done.Add((value, () => value(self)));
            }
            remove => op.done.RemoveAll(d => d.key == (Delegate)value);
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle { op = handle.op };
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders {
    public struct SceneInstance {
        internal AsyncOperation load;

        /// <summary>Lets a load held by activateOnLoad false build the scene on the next frame.</summary>
        public AsyncOperation ActivateAsync() {
            load.allowSceneActivation = true;
            return load;
        }
    }
}
