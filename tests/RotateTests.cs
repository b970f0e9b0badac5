/*
 * One 0.1-second frame from Run.Start plus 0.2 seconds, at 150 degrees a second, gives -45
 * degrees.
 */
using UnityEngine;
using Xunit;

public class RotateTests
{
    [Fact]
    public void LoaderIconTurnsClockwiseAt150DegreesASecond()
    {
        if (Run.Elsewhere())
        {
            return;
        }
        Run.Start("Garage");
        MonoBehaviour.RunFrame(0.2f);
        Assert.Equal(-45f, MainUtility.instance.Video_loader.transform.rotation.eulerAngles.z, 3);
    }
}
