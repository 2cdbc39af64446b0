/*
 * Reads a block of zero-terminated ASCII strings and keeps those whose prefix it recognises, one
 * string per property.
 */
using System;
using System.Text;

namespace WeldaTix.Model.Images.Chunk
{
    [Serializable]
    public class ChunkInfo
    {
        private string iDENT_;
        private string bSTRAP_;
        private string bLOAD_;
        private string fPGA_;
        private string sENSOR_;
        private string sENSSN_;

        public string IDENT_ { get => iDENT_;}
        public string BSTRAP_ { get => bSTRAP_; set => bSTRAP_ = value ; }
        /// <summary>
        /// BOOT_ exposes the BLOAD_ string, and SENSID_ exposes the SENSSN_ string.
        /// </summary>
        public string BOOT_ { get => bLOAD_;}
        public string FPGA_ { get => fPGA_;}
        public string SENSOR_ { get => sENSOR_;}
        public string SENSID_ { get => sENSSN_;}

        public ChunkInfo(byte[] tab, int offset, int longueurChunk, bool encodage)
        {
            // With ASCIIEncoding, bytes above 127 decode to '?'.
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            string carac;
            int dernierIndice = 0;
            // Each zero byte ends a string that started at dernierIndice. Empty strings from
            // consecutive zeros are skipped, text after the last zero is never read, and a later
            // string with the same prefix overwrites an earlier one.
            for (int i = 0; i < longueurChunk; i++)
            {
                if (tab[offset+i] == 0)
                {
                    carac = asciiEncoding.GetString(tab, offset + dernierIndice, i - dernierIndice);
                    if (carac.Length > 0)
                    {
                        if (carac.StartsWith("IDENT_"))
                        {
                            // Only IDENT_ drops its 6-character prefix, so "IDENT_ABC" gives
                            // "ABC"; the other properties keep the whole string with its prefix.
                            iDENT_ = carac.Substring(6);
                        }
                        else if (carac.StartsWith("BSTRAP_"))
                        {
                            bSTRAP_ = carac;
                        }
                        else if (carac.StartsWith("BLOAD_"))
                        {
                            bLOAD_ = carac;
                        }
                        else if (carac.StartsWith("FPGA_"))
                        {
                            fPGA_ = carac;
                        }
                        else if (carac.StartsWith("SENSOR_"))
                        {
                            sENSOR_ = carac;
                        }
                        else if (carac.StartsWith("SENSSN_"))
                        {
                            sENSSN_ = carac;
                        }
                    }
                    dernierIndice = i + 1;
                }
            }
        }

        [Obsolete("Contient des données fixes, util uniquement en cas de test")]
        public void Debug()
        {
            iDENT_ = "CA189x/1.00/AAA/123456AAA";
            bLOAD_ = "v1.00";
            fPGA_ = "v28";
            sENSOR_ = "MICRO80";
            sENSSN_ = "1111117074";
        }
    }
}
