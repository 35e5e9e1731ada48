// Stand-in for the iOS haptic feedback plug-in: there is no phone here, so each trigger writes its
// feedback type on one line.
public class iOSHapticFeedback
{
    public enum iOSFeedbackType { ImpactMedium, ImpactHeavy }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType type) => System.Console.WriteLine("Haptic feedback: " + type);
}
