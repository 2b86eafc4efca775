// Stand-in for CodeStage AntiCheat's ObscuredBool: keeps the plain bool (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        /// <summary>
        /// Serialized raw, unlike the real type's encrypted value and key.
        /// </summary>
        [SerializeField] private bool value;

        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && ((ObscuredBool)obj).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }
}
