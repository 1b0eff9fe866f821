// Launcher-scene singleton; PreBoot destroys any left from an earlier run.
public class GameLauncher : Singleton<GameLauncher> {
}
