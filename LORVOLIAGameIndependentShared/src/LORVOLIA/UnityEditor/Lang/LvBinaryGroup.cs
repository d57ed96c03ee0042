/*
 * Packs variable-length byte records into a memory stream laid out as a 4-byte count header, then
 * a 4-byte length and the bytes of each record. Each append goes to the stream end and rewrites
 * the header count; the result can be saved to a file or returned as an array.
 */
using System;
using System.Text;
using System.IO;
namespace LORVOLIA.UnityEditor.Lang
{
	public class LvBinaryGroup
	{
		private MemoryStream data;
		private int count=0;
		private int pointer=-1;
		public int Count{get{return count;}}
		
		/// <summary>
		/// Only the count header is read here; the record bytes are copied but not parsed.
		/// </summary>
		public LvBinaryGroup(byte[] data){
			if(data.Length<4) throw new Exception("Invalid byte array passed to binary group");
			this.data=new MemoryStream();
			this.data.Write(data,0,data.Length);
			this.data.Position=0;
			count=ReadInt();
			pointer=0;
		}
		
		public LvBinaryGroup(){
			data=new MemoryStream();
			// make space for record count
			WriteInt(0);
			count=0;
			pointer=0;
		}
		private int ReadInt(){
			byte[] int32=new byte[4];
			data.Read(int32,0,4);
			return BitConverter.ToInt32(int32,0);
		}
		private void WriteInt(int i){
			data.Write(BitConverter.GetBytes(i),0,4);
		}
		
		private void UpdateCount(){
			int pos=(int)data.Position;
			data.Position=0;
			WriteInt(count);
			data.Position=pos;
		}
		public void AddRecord(byte[] record){
			data.Position=data.Length;
			WriteInt(record.Length);
			data.Write(record,0,record.Length);
			count++;
			UpdateCount();
			pointer=count;
		}
		
		// serialization
		public void SaveAs(string path){
			using(var fs=new FileStream(path,FileMode.Create)){
				fs.Write(data.GetBuffer(),0,(int)data.Length);
			}
		}
		public byte[] GetData(){
			// Trimming Capacity to Length makes GetBuffer return an array with no unused trailing
			// bytes.
			data.Capacity=(int)data.Length;
			return data.GetBuffer();
		}
	}
}
