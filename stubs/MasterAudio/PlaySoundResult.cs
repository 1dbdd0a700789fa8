// Stand-in for DarkTonic MasterAudio's PlaySoundResult, written from the game's calls: whether
// MasterAudio.PlaySound started a sound, and the sound it started.
using DarkTonic.MasterAudio;

public class PlaySoundResult
{
    public bool SoundPlayed;
    public SoundGroupVariation ActingVariation;
}
