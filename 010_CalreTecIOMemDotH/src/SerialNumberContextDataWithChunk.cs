/*
 * Logging context data for serial communication that adds chunk details to the serial number,
 * overload index and progress carried by its base. ChangeContextData derives a modified copy
 * instead of mutating the instance: it clones through AutoMapper and overwrites only the values
 * passed in.
 */
using AutoMapper;
using CalreTec.Extensions;
using CalreTec.Logging.ContextData;
using System;
using System.Collections.Generic;

namespace CalreTec.IO.MemDotH
{
    /// <summary>
    /// Serial communication context data, with progress, serial number, overload index and chunk data
    /// </summary>
    /// <seealso cref="CalreTec.Logging.ContextData.ContextData" />
    /// <seealso cref="CalreTec.Logging.ContextData.IProgressContextData" />
    /// <seealso cref="CalreTec.Logging.ContextData.SerialNumberContextDataWithProgress" />
    /// <seealso cref="CalreTec.Logging.ContextData.SerialNumberContextData" />
    public class SerialNumberContextDataWithChunk : SerialNumberContextDataWithOverload
    {
        /// <summary>
        /// ChangeContextData replaces this object as a whole, never merging its Items.
        /// </summary>
        public class ChunkInfo
        {
            public int Index { get; set; }
            public int Count { get; set; }
            public IList<ChunkItem> Items { get; set; }
        }

        public class ChunkItem
        {
            public string Type { get; set; }
            public int Count { get; set; }
            public int Size { get; set; }
        }

        public ChunkInfo ChunkData { get; set; }

        public SerialNumberContextDataWithChunk(string serialNumber, int overloadIndex, ChunkInfo chunkData, object request, object response = null, object status = null, Error errorInfo = null, object info = null) 
            : base(serialNumber, overloadIndex, request, response, status, errorInfo, info) 
        {
            ChunkData = chunkData;
        }

        /// <summary>
        /// Arguments left at their defaults keep the clone's values, so a null cannot clear a
        /// field.
        /// </summary>
        public SerialNumberContextDataWithChunk ChangeContextData(ChunkInfo chunkData=null, object response=null, object status = null, Error errorInfo = null, object info = null, double progress = -1)
        {
            var retVal = Clone();
            if(response != null)
                retVal.Response = response;
            if(status != null)
            retVal.Status = status;
            if(errorInfo != null)
            retVal.ErrorInfo = errorInfo;
            if(info != null)
            retVal.Info = info;
            if(chunkData != null)
                retVal.ChunkData = chunkData;
            // -1 is the unchanged marker: progress 0.5 is applied, while -1 leaves the cloned
            // progress as is.
            if(Math.Abs(progress - (-1)) > 0)
            retVal.Progress = progress;

            return retVal;
        }

        /// <summary>
        /// Builds a new AutoMapper configuration on each call and maps this instance onto a new
        /// object of the same type. It hides the base's virtual Clone rather than overriding it, so
        /// a call through a base-typed reference runs the base version.
        /// </summary>
        public SerialNumberContextDataWithChunk Clone()
        {
            var configuration = new MapperConfiguration(cfg => cfg.CreateMap<SerialNumberContextDataWithChunk, SerialNumberContextDataWithChunk>());
            var mapper = configuration.CreateMapper();
            return mapper.Map<SerialNumberContextDataWithChunk>(this);
        }
    }
}
