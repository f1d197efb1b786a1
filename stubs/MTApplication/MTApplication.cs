// Stand-in for the MT application services base (MTApplicationImp): the holder of the haptic pulse strengths.
public class MTApplication
{
    public enum TapticImpactType
    {
        Light,
        Medium,
        Heavy
    }
}
