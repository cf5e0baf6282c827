using System.Collections;
using WelviLio.GoogleMusts;

public class WaitGoogleMusts : SceneCoreObject
{
    protected override IEnumerator InitializeAsyncRoutine()
    {
        // Completion comes only from Starter's InitializationDone event. The routine itself ends
        // at once.
        GoogleMusts.Starter.InitializationDone += delegate
        {
            InitEnd();
        };

        yield break;
    }
}
