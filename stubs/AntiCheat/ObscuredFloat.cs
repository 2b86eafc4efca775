// Stand-in for CodeStage AntiCheat's ObscuredFloat: keeps the plain float (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        /// <summary>
        /// Unlike the real type, nothing here detects tampered memory.
        /// </summary>
        [SerializeField] private float value;

        private ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && ((ObscuredFloat)obj).value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
    }
}
