namespace bg
{
    public class lp
    {
        public System.Version aza()
        {
            return typeof(lp).Assembly.GetName().Version;
        }
    }
}
