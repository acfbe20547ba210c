using System;

namespace melrorio
{
    public static class xx_Convert
    {
        /// <summary>
        /// Converts to int as Convert.ToInt32 does; a value that cannot be converted gives 0.
        /// </summary>
        public static int ToInt(object obj)
        {
            int newObject = 0;
            try
            {
                newObject = Convert.ToInt32(obj);
            }
            catch (Exception ex)
            {
                xx_Debug.Fail("Error converting to Int", 110203, ex);
            }
            return newObject;
        }
    }
}
