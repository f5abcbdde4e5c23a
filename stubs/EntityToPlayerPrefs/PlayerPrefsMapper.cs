// Stand-in for EntityToPlayerPrefs: saves/loads an entity's [PlayerPrefsField] int and bool members through PlayerPrefs,
// each under the key "<type name>_<id>_<member name>" (id = the [PlayerPrefsEntityId] member).
using System;
using System.Reflection;
using UnityEngine;

namespace Assets.Plugins.EntityToPlayerPrefs {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PlayerPrefsFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PlayerPrefsEntityIdAttribute : Attribute { }

    public static class PlayerPrefsMapper {
        public static void Save (object entity) { Map(entity, true); }
        public static void Load (object entity) { Map(entity, false); }
        public static void Load<T> (T[] entities) { foreach (var e in entities) Map(e, false); }

        static void Map (object e, bool save) {
            var type = e.GetType();
            var members = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            string id = "";
            foreach (var m in members)
                if (m.IsDefined(typeof(PlayerPrefsEntityIdAttribute))) id = Convert.ToString(Get(m, e));
            foreach (var m in members) {
                if (!m.IsDefined(typeof(PlayerPrefsFieldAttribute))) continue;
                string key = type.Name + "_" + id + "_" + m.Name;
                var f = m as FieldInfo;
                var t = f != null ? f.FieldType : ((PropertyInfo)m).PropertyType;
                if (save) PlayerPrefs.SetInt(key, Convert.ToInt32(Get(m, e)));
                else if (PlayerPrefs.HasKey(key)) {
                    object v = t == typeof(bool) ? PlayerPrefs.GetInt(key) != 0 : PlayerPrefs.GetInt(key);
                    if (f != null) f.SetValue(e, v); else ((PropertyInfo)m).SetValue(e, v);
                }
            }
        }

        static object Get (MemberInfo m, object e) {
            return m is FieldInfo f ? f.GetValue(e) : ((PropertyInfo)m).GetValue(e);
        }
    }
}
