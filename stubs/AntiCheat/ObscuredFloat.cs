// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat, written from the game's calls: a
// float whose bits are kept XORed with a random key, converting to and from float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        private readonly int myKey;
        private readonly int myHiddenBits;

        private ObscuredFloat(float value)
        {
            myKey = ObscuredKey.Next();
            myHiddenBits = BitConverter.SingleToInt32Bits(value) ^ myKey;
        }

        private float Value
        {
            get { return BitConverter.Int32BitsToSingle(myHiddenBits ^ myKey); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
