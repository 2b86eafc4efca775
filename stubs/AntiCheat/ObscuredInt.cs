// Stand-in for CodeStage AntiCheat's ObscuredInt: keeps the plain int (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        [SerializeField] private int value;

        public ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        /// <summary>
        /// Returns the field as is; the real type decrypts on each read.
        /// </summary>
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredInt && ((ObscuredInt)obj).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }
}
