/*
 * Works out which text encoding a file or stream uses by looking at its first bytes. The public
 * entry points combine three checks in different orders: a byte-order-mark and GB-range check
 * (DetectByPreamble), a detector sequence built from gh_eval_by and gh_eval_sp, and a prober built
 * on gh_eval_qz (DetectByProber). DetectEncodingAsync checks the byte-order mark first, and
 * GetEncodingAsync consults it only as a last resort. Each call builds its own detector objects,
 * so the only shared state is the cached default encoding.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CALRINOR.Util
{
    /// <summary>
    /// 文本文件编码检测类，能检测出文件的编码
    /// </summary>
    internal static class FileEncodingDetector
    {
        /// <summary>
        /// Cached GB2312 encoding, created on the first call to GetDefaultEncoding and reused after
        /// that.
        /// </summary>
        private static Encoding defaultEncoding;

        /// <summary>
        /// 简体中文操作系统的默认编码：GBK
        /// </summary>
        /// <returns>返回简体中文操作系统默认的编码</returns>
        public static Encoding GetDefaultEncoding()
        {
            // The null-coalescing assignment means Encoding.GetEncoding runs only while the field
            // is still null.
            return defaultEncoding ?? (defaultEncoding = Encoding.GetEncoding("gb2312"));
        }


        /// <summary>
        /// 根据文件名获得文件编码
        /// </summary>
        /// <param name="sFileName">文件名</param>
        /// <returns>文件的编码</returns>
        public static async ValueTask<Encoding> GetEncodingAsync(string sFileName)
        {
            // The await sits inside the using block, so the stream stays open until detection has
            // finished reading from it.
            using (var fs = File.OpenRead(sFileName))
            {
                return await GetEncodingAsync(fs).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads up to 4096 bytes from the stream's current position. If gh_eval_sp.eval_a accepts
        /// the bytes, the prober decides the encoding. Otherwise the detector result from
        /// gh_eval_by.eval_a decides it. Each path falls back to the preamble check when nothing
        /// earlier yields an encoding.
        /// </summary>
        public static async ValueTask<Encoding> GetEncodingAsync(FileStream fs)
        {
            byte[] data = new byte[4096];
            // A single ReadAsync call may return fewer bytes than the buffer holds, so read, not
            // data.Length, gives the count of valid bytes.
            var read = await fs.ReadAsync(data, 0, data.Length).ConfigureAwait(false);

            var detector = new gh_eval_by();
            var codeDetect = new gh_eval_sp();
            // en must receive the gh_eval_by instance before eval_a, eo and ep run, because its
            // eval_a property is read afterwards as the result.
            codeDetect.en(detector);
            if (codeDetect.eval_a(data, read))
            {
                return DetectByProber(data) ?? DetectByPreamble(in read, in data);
            }

            // eo and then ep are called in that order before detector.eval_a is read.
            codeDetect.eo(data, read, false);
            codeDetect.ep();
            if (string.IsNullOrEmpty(detector.eval_a) == false)
            {
                return Encoding.GetEncoding(detector.eval_a) ?? DetectByPreamble(in read, in data);
            }
            return DetectByProber(data) ?? DetectByPreamble(in read, in data);
        }
        /// <summary>
        /// 获得文本文件的字符集编码
        /// </summary>
        /// <param name="fs">文本文件的流</param>
        /// <returns>文件的字符集编码</returns>
        public static async ValueTask<Encoding> DetectEncodingAsync(FileStream fs)
        {
            // Only 1024 bytes are sampled here, compared with 4096 in GetEncodingAsync.
            byte[] data = new byte[1024];
            var read = await fs.ReadAsync(data, 0, data.Length).ConfigureAwait(false);
            var charset = DetectByPreamble(in read, in data);
            // A byte-order mark for UTF-8, UTF-16 or UTF-32 wins at once, so the detectors never
            // run. A GB-family guess or null falls through and is kept in charset as the final
            // fallback.
            if (charset is UTF8Encoding || charset is UnicodeEncoding || charset is UTF32Encoding) return charset;
            var detector = new gh_eval_by();
            var codeDetect = new gh_eval_sp();
            codeDetect.en(detector);
            if (codeDetect.eval_a(data, read))
            {
                // Here the fallback is ASCII rather than the preamble result.
                return DetectByProber(data) ?? Encoding.ASCII;
            }
            codeDetect.eo(data, read, false);
            codeDetect.ep();
            if (string.IsNullOrEmpty(detector.eval_a) == false)
            {
                return Encoding.GetEncoding(detector.eval_a);
            }
            return DetectByProber(data) ?? charset;
        }
        #region 私有方法
        /// <summary>
        /// 通过文件起始的字节判断文件编码
        /// </summary>
        /// <param name="read">实际读取到的字节数</param>
        /// <param name="data">byte数组。（该byte数组应该从文件起始处读取）</param>
        /// <returns></returns>
        private static Encoding DetectByPreamble(in int read, in byte[] data)
        {
            byte byte1, byte2, byte3, byte4;

            //读取到的byte数组长度不能少于4
            if (read < 4) return null;

            //给四个byte赋值
            byte1 = data[0];
            byte2 = data[1];
            byte3 = data[2];
            byte4 = data[3];

            //根据从文件读入的byte数组判断文件的编码：
            // UTF-8 with BOM
            if (data.Length > 2 && byte1 == 0xEF && byte2 == 0xBB && byte3 == 0xBF)
                return Encoding.UTF8;

            // UTF-16 / UTF-32, Little-Endian byte order
            if (data.Length >= 2 && byte1 == 0xFF && byte2 == 0xFE)
            {
                if (data.Length >= 4 && byte3 == 0x00 && byte4 == 0x00)
                    return Encoding.UTF32;
                return Encoding.Unicode;
            }

            // UTF-16, Big-Endian byte order
            if (data.Length >= 2 && byte1 == 0xFE && byte2 == 0xFF)
                return Encoding.BigEndianUnicode;

            // UTF-32, Big-Endian byte order
            if (data.Length >= 4 && byte1 == 0x00 && byte2 == 0x00 && byte3 == 0xFE && byte4 == 0xFF)
                return Encoding.GetEncoding("UTF-32BE");

            // Chinese Simplified (GB2312)
            if (byte1 >= 0xB0 && byte1 <= 0xF7 && byte2 >= 0xA0 && byte2 <= 0xFE)
                return Encoding.GetEncoding(20936);//gb2312

            // Code Page 54936, Chinese (Simplified) (GB18030)，四字节
            if (byte1 >= 0x81 && byte1 <= 0xFE && byte2 >= 0x30 && byte2 <= 0x39
                && byte3 >= 0x81 && byte3 <= 0xFE && byte4 >= 0x30 && byte4 <= 0x39)
                return Encoding.GetEncoding(54936);

            // Code Page 54936, Chinese (Simplified) (GB18030)，双字节
            if (byte1 >= 0x81 && byte1 <= 0xFE && byte2 >= 0x40 && byte2 <= 0x7E)
                return Encoding.GetEncoding(54936);

            // A lead byte 81–FE followed by a trail byte 80–FE is also treated as GB18030.
            if (byte1 >= 0x81 && byte1 <= 0xFE && byte2 >= 0x80 && byte2 <= 0xFE)
                return Encoding.GetEncoding(54936);

            // Code Page 936, Chinese Simplified (GBK)
            if (byte1 >= 0x81 && byte1 <= 0xFE && byte2 >= 0x40 && byte2 <= 0xFE)
                return Encoding.GetEncoding(936);

            return null;
        }


        /// <summary>
        /// 通过byte数组判断文本文件编码
        /// </summary>
        /// <param name="oData">byte数组</param>
        /// <returns>文本文件编码</returns>
        private static Encoding DetectByProber(byte[] oData)
        {
            // eval_a is given the whole array, then eval_b is called before eval_d is read for the
            // charset name.
            var oDete = new gh_eval_qz((gh_eval_qy)null);
            oDete.eval_a(oData, 0, oData.Length);

            //结束数据探测
            oDete.eval_b();

            string sScrCharSet = oDete.eval_d();

            // A non-null name is resolved through Encoding.GetEncoding. Otherwise the detector's
            // a() is called and null is returned.
            if (sScrCharSet != null)
                return Encoding.GetEncoding(sScrCharSet);
            
            //释放探测器所占用的资源
            oDete.a();

            return null;
        }

        private static Encoding DetectFileEncoding(string sFile)
        {
            byte[] data = null;
            int read;
            using (FileStream fs = new FileStream(sFile, FileMode.Open, FileAccess.Read))
            {
                //打开指定路径的文件从其读入（）
                data = new byte[fs.Length];
                read = fs.Read(data, 0, data.Length);
            }

            //首先，通过文件头判断编码
            {
                // These are the same byte-order-mark tests as in DetectByPreamble, without the
                // GB-range guesses.
                if (data.Length > 2 && data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf)
                {
                    return Encoding.UTF8;
                }
                else if (data.Length >= 2 && data[0] == 0xff && data[1] == 0xfe)
                {
                    if (data.Length >= 4 && data[2] == 0 && data[3] == 0)
                        return Encoding.UTF32;
                    return Encoding.Unicode;
                }
                else if (data.Length >= 2 && data[0] == 0xfe && data[1] == 0xff)
                {
                    return Encoding.BigEndianUnicode;
                }
                else if (data.Length >= 4 && data[0] == 0 && data[1] == 0 && data[2] == 0xfe && data[3] == 0xff)
                {
                    return Encoding.GetEncoding("UTF-32BE");
                }
            }

            //其次：通过字符集探测器检测
            {
                gh_eval_by detector = new gh_eval_by();
                gh_eval_sp codeDetect = new gh_eval_sp();
                codeDetect.en(detector);
                // Unlike the public methods, a true result here returns ASCII directly, without
                // the prober.
                if (codeDetect.eval_a(data, read))
                {
                    return Encoding.ASCII;
                }
                codeDetect.eo(data, read, false);
                codeDetect.ep();
                if (string.IsNullOrEmpty(detector.eval_a) == false)
                {
                    return Encoding.GetEncoding(detector.eval_a);
                }
            }
            // Encoding.Default is returned when no byte-order mark matches and the detector yields
            // no name.
            return Encoding.Default;
        }
        #endregion 私有方法

    }
}
