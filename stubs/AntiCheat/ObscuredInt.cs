// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt, written from the game's calls: an int
// kept XORed with a random key, converting to and from int.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private readonly int myKey;
        private readonly int myHiddenValue;

        private ObscuredInt(int value)
        {
            myKey = ObscuredKey.Next();
            myHiddenValue = value ^ myKey;
        }

        private int Value
        {
            get { return myHiddenValue ^ myKey; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
