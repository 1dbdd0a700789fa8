// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool, written from the game's calls: a bool
// kept as a number XORed with a random key, converting to and from bool.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        private readonly int myKey;
        private readonly int myHiddenValue;

        private ObscuredBool(bool value)
        {
            myKey = ObscuredKey.Next();
            myHiddenValue = (value ? 1 : 0) ^ myKey;
        }

        private bool Value
        {
            get { return (myHiddenValue ^ myKey) != 0; }
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
