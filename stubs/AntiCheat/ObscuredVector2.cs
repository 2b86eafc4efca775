// Stand-in for CodeStage AntiCheat's ObscuredVector2: keeps the plain Vector2 (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector2
    {
        [SerializeField] private Vector2 value;

        private ObscuredVector2(Vector2 value) { this.value = value; }

        public float x { get { return value.x; } }
        public float y { get { return value.y; } }

        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
        /// <summary>
        /// Returns the stored vector as is; the real type decrypts it on every read.
        /// </summary>
        public static implicit operator Vector2(ObscuredVector2 value) { return value.value; }

        public override string ToString() { return value.ToString(); }
        public override bool Equals(object obj) { return obj is ObscuredVector2 && ((ObscuredVector2)obj).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }
}
