/*
 * Serializes one stage layout to and from a flat byte block of fixed-size marshalled structs laid
 * end to end: one SStageHeader, then locObjNum SLocObj records, then evCamNum SEvCamera records,
 * then one SLight. WriteBinaryData fills the header counts from the list sizes before writing.
 * ReadBinalyData relies on those counts to know how many records follow, so writer and reader must
 * keep this order and matching struct layouts. The stage manager component fills the lists from
 * the scene before writing and uses them after reading.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using mission;

namespace Adv2
{
    public class AdvStageData
    {
        private SStageHeader m_header;  // ステージデータのヘッダー
        private List<SLocObj> m_locObjList = new List<SLocObj>();   // 配置オブジェクトリスト
        /// <summary>
        /// Event camera records, written after the placed objects; their count goes into the header
        /// as evCamNum.
        /// </summary>
        private List<SEvCamera> m_cameraList = new List<SEvCamera>();
        private SLight m_light;  // 配置ライト

        //------------------------------------------------------------------------------------
        public SStageHeader Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        //------------------------------------------------------------------------------------
        public List<SLocObj> LocObjList
        {
            get { return m_locObjList; }
        }

        //------------------------------------------------------------------------------------
        public List<SEvCamera> CameraList
        {
            get { return m_cameraList; }
        }

        public SLight Light
        {
            get { return m_light; }
            set { m_light = value; }
        }

        //------------------------------------------------------------------------------------

        public void WriteBinaryData(MemoryStream ms)
        {
            // ヘッダー
            m_header.locObjNum = m_locObjList.Count;
            // The counts are refreshed just before serializing so the header always matches the
            // records written after it; a stale count would make the reader misalign every record
            // that follows.
            m_header.evCamNum = m_cameraList.Count;
            // Marshal.SizeOf gives the unmanaged size of the struct, which is also the fixed
            // stride each record takes in the stream.
            int sizeof_header = Marshal.SizeOf(typeof(SStageHeader));
            byte[] bytes = Util.StructureToBytes(m_header, sizeof_header);
            ms.Write(bytes, 0, sizeof_header);

            // 配置座標
            int sizeof_locobj = Marshal.SizeOf(typeof(SLocObj));
            foreach (SLocObj info in m_locObjList)
            {
                bytes = Util.StructureToBytes(info, sizeof_locobj);
                ms.Write(bytes, 0, sizeof_locobj);
            }

            // イベントカメラ
            int sizeof_evcamera = Marshal.SizeOf(typeof(SEvCamera));
            foreach (SEvCamera info in m_cameraList)
            {
                bytes = Util.StructureToBytes(info, sizeof_evcamera);
                ms.Write(bytes, 0, sizeof_evcamera);
            }

            // ライト
            int sizeof_light = Marshal.SizeOf(typeof(SLight));
            bytes = Util.StructureToBytes(m_light, sizeof_light);
            ms.Write(bytes, 0, sizeof_light);
        }

        /// <summary>
        /// Parses a block starting at offset and returns the bytes consumed: header size +
        /// locObjNum × SLocObj size + evCamNum × SEvCamera size + SLight size, so 2 objects and 1
        /// camera give H + 2L + C + Li. Both lists are cleared first, so earlier contents are
        /// replaced rather than appended to.
        /// </summary>
        public int ReadBinalyData(byte[] buffer, int offset)
        {
            int readSize = 0;

            // ヘッダー
            int sizeof_header = Marshal.SizeOf(typeof(SStageHeader));
            m_header = (SStageHeader)Util.BytesToStructure(buffer, offset, sizeof_header, typeof(SStageHeader));
            offset += sizeof_header;
            readSize += sizeof_header;

            // 配置オブジェクト
            int sizeof_locobj = Marshal.SizeOf(typeof(SLocObj));
            m_locObjList.Clear();
            // A count of zero or less skips this loop and leaves the list empty.
            for (int i = 0; i < m_header.locObjNum; i++)
            {
                SLocObj info = new SLocObj();
                info = (SLocObj)Util.BytesToStructure(buffer, offset, sizeof_locobj, typeof(SLocObj));
                offset += sizeof_locobj;
                readSize += sizeof_locobj;
                m_locObjList.Add(info);
            }

            // イベントカメラ
            int sizeof_evcamera = Marshal.SizeOf(typeof(SEvCamera));
            m_cameraList.Clear();
            for (int i = 0; i < m_header.evCamNum; i++)
            {
                SEvCamera info = new SEvCamera();
                info = (SEvCamera)Util.BytesToStructure(buffer, offset, sizeof_evcamera, typeof(SEvCamera));
                offset += sizeof_evcamera;
                readSize += sizeof_evcamera;
                m_cameraList.Add(info);
            }

            // ライト
            int sizeof_light = Marshal.SizeOf(typeof(SLight));
            m_light = (SLight)Util.BytesToStructure(buffer, offset, sizeof_light, typeof(SLight));
            offset += sizeof_light;
            readSize += sizeof_light;

            return readSize;
        }
    }
}
