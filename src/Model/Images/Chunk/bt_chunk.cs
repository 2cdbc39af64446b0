using System;
using System.Xml.Serialization;

namespace WeldaTix.Model.Images.Chunk
{
    #region normevex
    /// <summary>
    /// NB_BT_DEV_VALUES is a count, not a device state; keep it last when adding states.
    /// </summary>
    [Serializable]
    enum e_BtDeviceUse
    {
        BT_DEV_DELETED = 0,
        BT_DEV_USED = 1,
        BT_DEV_UNUSED = 2,
        NB_BT_DEV_VALUES = 3
    }

    /// <summary>
    /// OL is a separate validity state from OK; NB_BT_MEAS_VAL_VALUES counts the states and stays
    /// last.
    /// </summary>
    [Serializable]
    enum e_BtMeasureValid
    {
        BT_MEAS_VAL_WAIT = 0,
        BT_MEAS_VAL_OK = 1,
        BT_MEAS_VAL_OL = 2,
        NB_BT_MEAS_VAL_VALUES = 3
    }

    /// <summary>
    /// Explicit values fix the stored codes, so reordering members keeps them;
    /// NB_BT_MEAS_USE_VALUES stays last as the count.
    /// </summary>
    [Serializable]
    enum e_BtMeasureUse
    {
        BT_MEAS_UNKNOWN = 0,
        BT_MEAS_UNUSED = 1,
        BT_MEAS_USED = 2,
        BT_MEAS_INFLUENCE = 3,
        NB_BT_MEAS_USE_VALUES = 4
    };

    /// <summary>
    /// Codes are fixed explicitly, so new types must take new numbers rather than reuse existing
    /// ones.
    /// </summary>
    [Serializable]
    enum e_MeasureType
    {
        MEASURE_CODE_VOLTAGE = 0, //!< Voltage's code
        MEASURE_CODE_CURRENT = 1, //!< Current's code
        MEASURE_CODE_FREQUENCY = 2, //!< Frequency's code
        MEASURE_CODE_IMPEDANCE = 3, //!< Impedance's code or resistance's code
        MEASURE_CODE_CAPACITANCE = 4, //!< Capacitance's code
        MEASURE_CODE_TEMPERATURE = 5, //!< Temperature's code
        MEASURE_CODE_ABSOLUTE_HUMIDITY = 6, //!< Absolue humidity's code
        MEASURE_CODE_SPECIFIC_HUMIDITY = 7, //!< Specific humidity's code
        MEASURE_CODE_RELATIVE_HUMIDITY = 8, //!< Relative humidity's code
        MEASURE_CODE_DISTANCE = 9, //!< Distance's code
        MEASURE_CODE_ACTIVE_POWER = 10,
        MEASURE_CODE_REACTIVE_POWER = 11, //!< Reactive power's code
        MEASURE_CODE_APPARENT_POWER = 12, //!< apparent power's code
        MEASURE_CODE_RIPPLE = 13, //!< Interference level (ripple)'s code
        MEASURE_CODE_CF = 14 //!< CF's code
    };

    /// <summary>
    /// One reading from a device; value only carries meaning together with valid, and unit is kept
    /// as text beside ident.
    /// </summary>
    [Serializable]
    struct BtMeasure
    {
        public e_MeasureType ident;
        public float value;
        public e_BtMeasureValid valid;
        public e_BtMeasureUse use;
        public string name;
        public string unit;

    }
    #endregion
    #region wizard
    /// <summary>
    /// readPeriod is the requested period; minReadPeriod is the lowest the device supports.
    /// </summary>
    [Serializable]
    struct BtIdentDevice
    {
        public e_BtDeviceUse deviceUse;      //!< status of this device : deleted, used , unused
        public int status;
        public string address;     //!< Device address
        public string name;        //!< Device name
        public int connectState; //!< Connection state of device
        public UInt16 minReadPeriod; //!< minimum reading period supported
        public UInt16 readPeriod;    //!< configured reading period (requested value)


    }


    #endregion
}
