using System;

namespace TallyConsoleApplication
{
  class ByteOps
  {
    // Functions that mimic C

    public static byte GetByte(ref byte[] array)                         // Pull a byte of the front of the byte array and reduce the array
    {
      if (array.Length != 0)                                        // GUard against short arrays
      {
        byte result = array[0];
        byte[] newArray = new byte[array.Length - 1];
        Array.Copy(array, 1, newArray, 0, array.Length - 1);
        array = newArray;
        return result;
      }
      return 0;
    }


    /// <summary>
    /// Returns the bytes before the first 0 or 3 byte and drops that terminator. For example
    /// {65,66,0,67} gives {65,66} and leaves {67}. With no terminator, or an empty array, it
    /// returns null and leaves the array unchanged.
    /// </summary>
    public static byte[] GetString(ref byte[] array)                      // Pull a null (or ETX) character terminated string of the front of the byte array and reduce the array
    {                                                               // The null characters are best used for controller messages
      if (array.Length != 0)                                        // GUard against short arrays
      {
        byte[] result;
        for (int i = 0; i < array.Length; i++)
        {
          if (array[i] == 0 || array[i] == 3)
          {
            result = new byte[i];
            Array.Copy(array, result, i);
            byte[] newArray = new byte[array.Length - i - 1];
            Array.Copy(array, i + 1, newArray, 0, array.Length - i - 1);
            array = newArray;
            return result;
          }
        }
      }
      return null;
    }
  }
}
