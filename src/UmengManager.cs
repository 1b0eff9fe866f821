// Analytics singleton; PreBoot destroys any left from an earlier run.
public class UmengManager : Singleton<UmengManager> {
}
