// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: the value is kept XOR-ed with a random key; implicit conversions to and from int/float, GetEncrypted(out key)/SetEncrypted(encrypted, key) round-trip (the game saves that pair).
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class ObscuredKeys
    {
        static readonly Random random = new Random();
        internal static int Next() { lock (random) return random.Next(1, int.MaxValue); }
    }

    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
    {
        /// <summary>
        /// Unlike the toolkit, this stub keeps only the key and the XOR-ed value: no fake copy of
        /// the value is stored and nothing is reported to a cheating detector.
        /// </summary>
        int currentCryptoKey;
        int hiddenValue;

        public ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredKeys.Next();
            hiddenValue = Encrypt(value, currentCryptoKey);
        }

        public static int Encrypt(int value, int key) => value ^ key;
        public static int Decrypt(int value, int key) => value ^ key;

        public int GetEncrypted(out int key) { key = currentCryptoKey; return hiddenValue; }
        public void SetEncrypted(int encrypted, int key) { currentCryptoKey = key; hiddenValue = encrypted; }
        public int GetDecrypted() => Decrypt(hiddenValue, currentCryptoKey);

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.GetDecrypted();
        public static ObscuredInt operator ++(ObscuredInt v) => new ObscuredInt(v.GetDecrypted() + 1);
        public static ObscuredInt operator --(ObscuredInt v) => new ObscuredInt(v.GetDecrypted() - 1);

        public bool Equals(ObscuredInt other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredInt o ? Equals(o) : obj is int i && GetDecrypted() == i;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredInt other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        int currentCryptoKey;
        int hiddenValue;

        public ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKeys.Next();
            hiddenValue = Encrypt(value, currentCryptoKey);
        }

        public static int Encrypt(float value, int key) => BitConverter.SingleToInt32Bits(value) ^ key;
        public static float Decrypt(int value, int key) => BitConverter.Int32BitsToSingle(value ^ key);

        public int GetEncrypted(out int key) { key = currentCryptoKey; return hiddenValue; }
        public void SetEncrypted(int encrypted, int key) { currentCryptoKey = key; hiddenValue = encrypted; }
        public float GetDecrypted() => Decrypt(hiddenValue, currentCryptoKey);

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.GetDecrypted();
        public static ObscuredFloat operator ++(ObscuredFloat v) => new ObscuredFloat(v.GetDecrypted() + 1);
        public static ObscuredFloat operator --(ObscuredFloat v) => new ObscuredFloat(v.GetDecrypted() - 1);

        public bool Equals(ObscuredFloat other) => GetDecrypted().Equals(other.GetDecrypted());
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float f && GetDecrypted().Equals(f);
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredFloat other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public override string ToString() => GetDecrypted().ToString(CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }
}
