namespace Quariza.UAMS.DataAccess
{
    public enum DataManagerParameterType
    {
        Int,
        String,
        Boolean,
        DateTime,
        Bit,
        integer,
        VarChar,
        Float,
        Bool
    }

    /// <summary>
    /// A value for the data managers' SQL; it is bound by its name in DataManagerParameters.
    /// </summary>
    public class DataManagerParameter
    {
        private DataManagerParameterType m_Type;
        private object m_Value;

        public DataManagerParameter(DataManagerParameterType type, object value)
        {
            m_Type = type;
            m_Value = value;
        }

        public DataManagerParameterType Type
        {
            get { return m_Type; }
        }

        public object Value
        {
            get { return m_Value; }
        }
    }
}
