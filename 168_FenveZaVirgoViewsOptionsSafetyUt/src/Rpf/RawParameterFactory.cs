/*
 * Splits a byte buffer into a chain of RawParameter objects. From offset 4, each nonzero page id
 * byte starts a parameter, whose ByteCount bytes are copied out and built. It stops at a zero id
 * or at the buffer's end.
 */
using System.Collections.Generic;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Rpf
{
    public class RawParameterFactory
    {
        public RawParameter[] CreateRawParameters(byte[] rawBytes)
        {
            List<RawParameter> raw = new List<RawParameter>();
            int index = 4;
            RawParameter previous = null;

            byte pageId;
            do
            {
                pageId = rawBytes[index];
                if (pageId > 0)
                {
                    RawParameter parameter = new RawParameter(pageId);
                    
                    parameter.StartIndex = index;
                    byte[] bytes = new byte[parameter.ByteCount];
                    for (int i = 0; i < parameter.ByteCount; i++)
                    {
                        int block = i + index;
                        bytes[i] = rawBytes[block];
                    }

                    // Each parameter is built with the one before it; the first gets null.
                    parameter.Build(bytes, previous);
                    raw.Add(parameter);
                    previous = parameter;
                    // Example: a parameter at 4 with ByteCount 6 copies bytes 4 to 9, its own page
                    // id included, so the next id is read at 10.
                    index += parameter.ByteCount;
                }
            } 
            while (index < rawBytes.Length && pageId > 0);

            return raw.ToArray();
        }
    }
}
