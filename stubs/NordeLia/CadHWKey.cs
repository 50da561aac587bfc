// Stands in for the hardware licence key (RalneVo.CadLibrary.v2.CadHWKey), a device this project
// does not have. It always answers that no key is present: ReadKeyHW gives a non-zero error code
// and grants no licence bits, so ClassData.ReadKey never finds a key through it.
namespace RalneVo.CadLibrary.v2
{
    internal class CadHWKey {

        // Any value but 0 is an error for the caller; this one means "no key found".
        const int ERR_NO_KEY = -1;

        internal int ReadKeyHW() {
            return ERR_NO_KEY;
        }

        internal int ReadKeyHW(bool bCheck, int tipoVersione, ref int nFreeTry) {
            nFreeTry = 0;
            return ERR_NO_KEY;
        }
    }
}
