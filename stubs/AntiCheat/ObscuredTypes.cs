// Replacement of CodeStage Anti-Cheat Toolkit's ObscuredInt, ObscuredFloat and ObscuredPrefs: values are kept
// XOR-ed with a per-value crypto key in memory, and prefs are stored obscured (XOR + base64) through PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = System.Random.Shared.Next();
            hiddenValue = value ^ currentCryptoKey;
        }

        // Re-hides the same value under a new key.
        public void RandomizeCryptoKey() { this = new ObscuredInt(GetDecrypted()); }

        public int GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() + 1); }
        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() == b.GetDecrypted(); }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() != b.GetDecrypted(); }

        public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = System.Random.Shared.Next();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        public void RandomizeCryptoKey() { this = new ObscuredFloat(GetDecrypted()); }

        public float GetDecrypted() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

        public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }

    public static class ObscuredPrefs
    {
        private const string CryptoKey = "e806f6";

        public static string GetString(string key, string defaultValue)
        {
            string stored = PlayerPrefs.GetString(PrefsKey(key), null);
            return stored == null ? defaultValue : Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored), key));
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(PrefsKey(key), Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value ?? ""), key)));
        }

        private static string PrefsKey(string key) { return "obscured." + Convert.ToBase64String(Encoding.UTF8.GetBytes(key)); }

        private static byte[] Xor(byte[] data, string key)
        {
            byte[] secret = Encoding.UTF8.GetBytes(CryptoKey + key);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= secret[i % secret.Length];
            return data;
        }
    }
}
