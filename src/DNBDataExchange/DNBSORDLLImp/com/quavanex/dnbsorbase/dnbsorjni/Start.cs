/*
 * Entry point that hands its arguments unchanged to IDNBSORJNI.main.
 */
namespace com.quavanex.dnbsorbase.dnbsorjni
{
    public class Start
    {
        public static void Main(string[] args)
        {
            IDNBSORJNI.main(args);
        }
    }
}
