using System.Collections;
using WelviLio.GoogleMusts;

public class WaitGoogleMusts : SceneCoreObject
{
    protected override IEnumerator InitializeAsyncRoutine()
    {
        // In a scene loaded after the Starter has finished, its event has already fired.
        if (GoogleMusts.Starter.Initialized)
        {
            InitEnd();
            yield break;
        }

        // Otherwise completion comes from Starter's InitializationDone event. The routine itself
        // ends at once.
        GoogleMusts.Starter.InitializationDone += delegate
        {
            InitEnd();
        };

        yield break;
    }
}
