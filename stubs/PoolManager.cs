// Stand-in for Path-o-logical Games' Pool Manager (PathologicalGames): SpawnPools registered by name
// in PoolManager.Pools; Spawn reuses a despawned instance or instantiates the prefab registered under
// the name, and sends OnSpawned; Despawn (now or after a delay) sends OnDespawned, deactivates the
// instance and keeps it under the pool for reuse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<Transform, string> owner = new Dictionary<Transform, string>(ReferenceEqualityComparer.Instance);
        readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();
        readonly Dictionary<Transform, int> lives = new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);
        int made;

        // For the host: the prefab that Spawn(name) clones (an asset or an inactive template).
        public void AddPrefab(string name, Transform prefab) { prefabs[name] = prefab; }
        public void AddPrefab(Transform prefab) { AddPrefab(prefab.name, prefab); }
        public IList<Transform> Spawned { get { spawned.RemoveAll(t => t == null); return spawned.AsReadOnly(); } }

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }
        void OnDestroy()
        {
            SpawnPool p;
            if (PoolManager.Pools.TryGetValue(poolName, out p) && ReferenceEquals(p, this)) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(string prefabName) { return Spawn(prefabName, Vector3.zero, Quaternion.identity, transform); }
        public Transform Spawn(string prefabName, Transform parent) { return Spawn(prefabName, Vector3.zero, Quaternion.identity, parent); }
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) { return Spawn(prefabName, pos, rot, transform); }
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
                throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
            despawned.RemoveAll(t => t == null);
            foreach (var t in owner.Keys.Where(t => t == null).ToList()) { owner.Remove(t); lives.Remove(t); }
            var inst = despawned.FirstOrDefault(t => owner[t] == prefabName);
            if (inst != null) despawned.Remove(inst);
            else
            {
                inst = Instantiate(prefab);
                inst.name = prefabName + (++made).ToString("000");
                owner[inst] = prefabName;
            }
            inst.SetParent(parent, false);
            inst.position = pos;
            inst.rotation = rot;
            spawned.Add(inst);
            lives[inst] = lives.TryGetValue(inst, out var n) ? n + 1 : 1;
            inst.gameObject.SetActive(true);
            Send(inst, "OnSpawned");
            return inst;
        }

        public bool IsSpawned(Transform instance) { return instance != null && spawned.Contains(instance); }

        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance))
            {
                if (instance != null) Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " is not spawned by this pool");
                return;
            }
            spawned.Remove(instance);
            Send(instance, "OnDespawned");
            if (instance == null) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            despawned.Add(instance);
        }

        // Despawns after the delay unless the instance was despawned (or despawned and spawned again) meanwhile.
        public void Despawn(Transform instance, float seconds)
        {
            if (!IsSpawned(instance)) { Despawn(instance); return; }
            int life = lives[instance];
            Engine.Schedule(seconds, () => { if (this && IsSpawned(instance) && lives[instance] == life) Despawn(instance); }, this);
        }

        void Send(Transform instance, string message)
        {
            foreach (var mb in instance.GetComponents<MonoBehaviour>()) if (mb) Engine.Call(mb, message, this);
        }
    }
}
