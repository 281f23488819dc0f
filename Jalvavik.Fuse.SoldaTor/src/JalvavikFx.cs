/*
 * Declares internal taper kinds, ending in NUM_TAPER_TYPES at 5, plus two plain structs of int and
 * uint fields.
 */
namespace Jalvavik.Fuse.SoldaTor
{
  internal enum taperTypes { eTaperLin, eTaper10, eTaper30, eTaper10R, eTaper30R, NUM_TAPER_TYPES };
  	
  internal struct taperStruct {
    public int frA;     
    public int frB;     
    public int frC;     
    public int frD;     
    public int frE;     
    public int iScale2;
  };

  internal struct pwSegment {
    public uint iInMin;
    public uint iInMax;
    public uint iOutMin;
    public uint iOutMax;
  };
}
