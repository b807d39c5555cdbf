namespace Braridex.Helpers
{
  public static class Audio
  {
    /// <summary>
    /// Mixer level for a linear volume: 1 gives 0 dB, 0.1 gives -20 dB, and 0 (muted) gives the
    /// floor, -80 dB.
    /// </summary>
    public static float LinearToDecibel(float linear)
    {
      if (linear <= 0f) {
        return -80f;
      }
      return 20f * (float)System.Math.Log10(linear);
    }
  }
}
