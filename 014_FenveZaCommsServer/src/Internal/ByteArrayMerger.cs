using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace FenveZa.CommsServer.Internal
{
  /// <summary>
  /// This class is used to merge byte array together
  /// making it easy to get the complete array.
  /// e.g.
  ///     ByteArrayMerger frame = new ByteArrayMerger();
  ///     frame.Add(ByteMangulator.GetBytes((ushort)Protocol.ENCAPSULATION_HEADER_VERSION));
  ///     frame.Add(ByteMangulator.GetBytes((ushort)request.CommandType.Value));
  ///     frame.Add(ByteMangulator.GetBytes(iComand));
  ///     frame.Add(ByteMangulator.GetBytes(iParam1));
  ///     frame.Add(ByteMangulator.GetBytes(iParam2));
  ///     frame.Add(ByteMangulator.GetBytes(iParam3));
  ///     frame.Add(ByteMangulator.GetBytes(iGroupCode));
  ///     frame.Add(ByteMangulator.GetBytes(iEpmId));
  ///     frame.Add(ByteMangulator.GetBytes(iItemsToFollow));
  ///     
  /// Futher Added is that it also keeps the data indexed so that 
  /// specific elements of the array can be update.
  /// e.g.
  /// frame.Add("POLLING_ITEM", ByteMangulator.GetBytes((ushort)Identifier));
  /// </summary>
  internal class ByteArrayMerger : Dictionary<string, byte[]>
  {
    /// <summary>
    /// Return the full length of the merged array.
    /// </summary>
    public int Length
    {
      // Summed on every call. Each part is included once, so padding added later counts too.
      get
      {
        int length = 0;
        // Loop through each byte array and get its length
        foreach(byte[] array in this.Values)
        {
          length += array.Length;
        }
        return length;
      }
    }

    /// <summary>
    /// Keeps unnamed keys unique. Names starting with "__NONAME" should not be used as named keys.
    /// </summary>
    private int mUniqueNum = 0;

    /// <summary>
    /// Add unnamed byte array.
    /// </summary>
    /// <param name="array"></param>
    public void Add(byte[] buffer)
    {
      // This goes through Dictionary.Add, so the generated key must not already exist.
      this.Add("__NONAME" + mUniqueNum.ToString(), buffer);
      mUniqueNum++;
    }

    /// <summary>
    /// Get the index of a key's byte array in the array.
    /// </summary>
    /// <param name="name">Key to look up.</param>
    /// <returns></returns>
    public int GetOffset(string name)
    {
      // -1 means the key is absent. A present key at the start returns 0.
      if (!ContainsKey(name))
      {
        return -1; // Not found
      }

      int currentOffset = 0;
      // Loop through each byte array
      foreach (KeyValuePair<string, byte[]> kv in this)
      {
        if (kv.Key == name)
          break;
        currentOffset += kv.Value.Length;
      }
      return currentOffset;
    }

    /// <summary>
    /// Get the merged array as a byte array.
    /// </summary>
    public byte[] Bytes
    {
      get
      {
        int currentOffset = 0;
        // Create a new byte array the length of all the subarrays
        byte[] ret = new byte[Length];
        foreach (byte[] array in this.Values)
        {
          // Copy subarray into larger array
          System.Buffer.BlockCopy(array, 0, ret, currentOffset, array.Length);
          // Move offset just added to byte array
          currentOffset += array.Length;
        }
        return ret;
      }
    }

    /// <summary>
    /// Used to add padding onto the end of the merged array so that the entire array is
    /// a multiple of the boundarySize. This is a byte aligned value and not a bit aligned
    /// value.
    /// </summary>
    /// <param name="boundarySize">The boundary value</param>
    /// <returns></returns>
    public byte[] AddPadding(int boundarySize)
    {
      // The outer modulo makes an already aligned length add nothing. For example, length 10 on a
      // 4-byte boundary gives (4 - 2) % 4 = 2.
      int paddingLength = boundarySize > 0 ? (boundarySize - (Length % boundarySize)) % boundarySize : 0;
      byte[] paddingArray = null;
      if (paddingLength > 0)
      {
        paddingArray = new byte[paddingLength];
        for (int i = 0; i < paddingLength; ++i)
        {
          paddingArray[i] = 0;
        }
        this.Add(paddingArray);
      }
      // Null when no padding was needed.
      return paddingArray; // It has been encoded into the ByteArrayMerger object
    }
        /// <summary>
        /// Set value of existing byte array.
        /// </summary>
        /// <param name="key">Key name.</param>
        /// <param name="array">New array to set existing array to.</param>
        public void Set(string key, byte[] buffer)
        {
            // The length must stay the same so that offsets from GetOffset remain valid. In a
            // release build the assert only reports, and the replacement still happens.
            if (this.ContainsKey(key))
            {
                // The new array must have the same length as original
                Trace.Assert(this[key].Length == buffer.Length, "Length of buffer does not equal existing buffer.");
                this[key] = buffer;
            }
            else
            {
                Trace.Assert(false, "Key " + key + " does not exist.");
            }
        }

        /// <summary>
        /// Seperate from object instance
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        public static byte[] Merge(byte[] b1, byte[] b2)
    {
       // Both arrays must not be null. The result is b1 followed by b2.
       byte[] rv=new byte[b1.Length+b2.Length];
       System.Buffer.BlockCopy(b1, 0, rv, 0, b1.Length);
       System.Buffer.BlockCopy(b2, 0, rv,b1.Length,b2.Length);
       return rv;
    }
    }
}
