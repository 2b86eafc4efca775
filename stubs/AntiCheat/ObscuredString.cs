// Stand-in for CodeStage AntiCheat's ObscuredString: keeps the plain string (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        [SerializeField] private string value;

        private ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.value; }

        public override string ToString() { return value; }
        /// <summary>
        /// No == overload here, so instances compare by reference, unlike the real type.
        /// </summary>
        public override bool Equals(object obj) { return obj is ObscuredString && ((ObscuredString)obj).value == value; }
        public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
    }
}
