/*
 * Static conversions between AutoCAD geometry and database types, the library's xx_Ge point and
 * vector types, and plain numbers. Each converter starts from a default value, checks the runtime
 * type of the input, and builds the target only for the types it knows. Any other input returns
 * the default unchanged. Exceptions are caught and passed to xx_Debug.Fail, and the default, or
 * whatever was built up to that point, is returned. asPointArray depends on toInt, and
 * asPoint3dCollection depends on asPoint3d.
 */
using System;
using System.Collections.Generic;

#region Autodesk.AutoCAD.Geometry
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
#endregion

using melrorio;

namespace melrorio.Acad
{
   /// <summary>
   /// Converts from one object to another
   /// </summary>
   public class xx_AcadConvert
   {
      /// <summary>
      /// Accepts an xx_GePoint3d as is or copies X, Y and Z from a Point3d. Any other input,
      /// including null, returns a new xx_GePoint3d with its default coordinates.
      /// </summary>
      public static xx_GePoint3d toGePoint3d(object obj)
      {
         xx_GePoint3d newObject = new xx_GePoint3d();

         try
         {
            if (obj is xx_GePoint3d)
               newObject = (xx_GePoint3d)obj;
            else if (obj is Point3d) {
               Point3d item = (Point3d)obj;

               newObject.X = item.X;
               newObject.Y = item.Y;
               newObject.Z = item.Z;
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point3d", 110201, ex);
         }
         return newObject;
      }

      /// <summary>
      /// Works the same way as toGePoint3d, but for vectors: an xx_GeVector3d is returned as is,
      /// and a Vector3d has its components copied.
      /// </summary>
      public static xx_GeVector3d toGeVector3d(object obj)
      {
         xx_GeVector3d newObject = new xx_GeVector3d();

         try
         {
            if (obj is xx_GeVector3d)
               newObject = (xx_GeVector3d)obj;
            else if (obj is Vector3d) {
               Vector3d item = (Vector3d)obj;

               newObject.X = item.X;
               newObject.Y = item.Y;
               newObject.Z = item.Z;
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Vector3d", 110201, ex);
         }
         return newObject;
      }

      /// <summary>
      /// The reverse of toGePoint3d. Unknown input gives new Point3d(), which is the origin
      /// (0,0,0).
      /// </summary>
      public static Point3d toPoint3d(object obj)
      {
         Point3d newObject = new Point3d();

         try
         {
            if (obj is Point3d)
               newObject = (Point3d)obj;
            else if (obj is xx_GePoint3d) {
               xx_GePoint3d item = (xx_GePoint3d)obj;

               newObject = new Point3d(item.X, item.Y, item.Z);
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point3d", 110201, ex);
         }
         return newObject;
      }

      /// <summary>
      /// Converts each point through toGePoint3d, keeping the collection's order. An empty
      /// collection gives an empty array.
      /// </summary>
      public static xx_GePoint3dArray ToGePoint3dArray(Point3dCollection collection)
      { 
         xx_GePoint3dArray returnValue = new xx_GePoint3dArray();
         foreach (Point3d item in collection) {
            returnValue.Add(toGePoint3d(item));
         }

         return returnValue;
      }

      /// <summary>
      /// The foreach casts every element to Point3d. If an element is of another type, the cast
      /// throws, the failure is reported, and the list holds only the points before it.
      /// </summary>
      public static List<Point3d> toPoint3dList(object[] obj)
      {
         List<Point3d> newObject = new List<Point3d>(obj.Length);

         try
         {
            foreach (Point3d pt in obj)
            {
               newObject.Add(pt);
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to List<Point3d>", 110202, ex);
         }
         return newObject;
      }

      public static int toInt(object obj)
      {
         int newObject = 0;

         try
         {
            // Convert.ToInt32 rounds doubles to the nearest integer, with halves going to the even
            // one: 2.5 gives 2 and 3.7 gives 4. Null gives 0, and text that cannot be parsed is
            // reported and also gives 0.
            newObject = Convert.ToInt32(obj);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Int", 110203, ex);
         }
         return newObject;
      }

      public static double toDouble(object obj)
      {
         double newObject = 0.0;

         try
         {
            newObject = Convert.ToDouble(obj);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to double", 110204, ex);
         }
         return newObject;
      }

      /// <summary>
      /// Accepts a Vector3d, or builds one from an xx_GeVector3d. Other input gives the zero
      /// vector.
      /// </summary>
      public static Vector3d toVector3d(object obj)
      {
         Vector3d newObject = new Vector3d();

         try
         {
            if (obj is Vector3d)
               newObject = (Vector3d)obj;
            else if (obj is xx_GeVector3d) {
               xx_GeVector3d item = (xx_GeVector3d)obj;

               newObject = new Vector3d(item.X, item.Y, item.Z);
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Vector3d", 110205, ex);
         }
         return newObject;
      }

      public static short toShort(object obj)
      {
         short newObject = 0;

         try
         {
            // Only a boxed short is unboxed. Any other type, even an int such as 5, gives 0
            // without reporting anything.
            if (obj is short)
               newObject = (short)obj;
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Short", 110206, ex);
         }
         return newObject;
      }

      public static Polyline toPolyLine(object obj)
      {
         // A Polyline is returned as the same object, a Polyline2d is converted into a new
         // Polyline, and anything else gives a new empty Polyline.
         Polyline newObject = new Polyline();

            try
            {
                if (obj is Polyline)
                    newObject = obj as Polyline;
                else if (obj is Polyline2d) {
                    Entity item = obj as Entity;

                    newObject.ConvertFrom(item, false);
                }
            }
            catch (System.Exception ex)
            {
                xx_Debug.Fail("Error converting to Polyline", 110207, ex);
            }
            return newObject;
        }

      public static ObjectId toObjectId(object obj)
      {
         ObjectId newObject = ObjectId.Null;

         try
         {
            // An int is taken as the raw pointer value of the ObjectId. Anything else gives
            // ObjectId.Null.
            if (obj is ObjectId)
               newObject = (ObjectId)obj;
            else if (obj is int)
               newObject = new ObjectId(new IntPtr((int)obj));
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to ObjectId", 110208, ex);
         }
         return newObject;
      }

      public static Point2d asPoint2d(Point3d point)
      {
         Point2d pt = new Point2d();

         try
         {
            // Drops Z, which projects the point onto the XY plane: (1,2,3) becomes (1,2).
            pt = new Point2d(point.X, point.Y);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point2d", 110209, ex);
         }
         return pt;
      }

      public static Point3d asPoint3d(Point2d point)
      {
         Point3d pt = new Point3d();

         try
         {
            // Places the 2D point at Z = 0: (1,2) becomes (1,2,0).
            pt = new Point3d(point.X, point.Y, 0.0);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point3d", 110210, ex);
         }
         return pt;
      }

      public static Vector2d asLeftVector(Vector2d vec)
      {
         Vector2d leftVec = new Vector2d();

         try
         {
            // Rotates the vector 90 degrees counter-clockwise: (1,0) becomes (0,1) and (0,1)
            // becomes (-1,0).
            leftVec = new Vector2d(-vec.Y, vec.X);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error determining left vector", 110211, ex);
         }
         return leftVec;
      }

      public static Vector2d asRightVector(Vector2d vec)
      {
         Vector2d rightVec = new Vector2d();

         try
         {
            // Rotates the vector 90 degrees clockwise: (1,0) becomes (0,-1).
            rightVec = new Vector2d(vec.Y, -vec.X);
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error determining right vector", 110212, ex);
         }
         return rightVec;
      }

      /// <summary>
      /// Builds screen-style integer points from X and Y, rounded through toInt, so (2.6, -1.2, 5)
      /// becomes (3, -1). Z is ignored, and the array length equals the collection count.
      /// </summary>
      public static System.Drawing.Point[] asPointArray(Point3dCollection coll)
      {
         System.Drawing.Point[] pt = new System.Drawing.Point[coll.Count];

         try
         {
            for (int i = 0; i < coll.Count; i++)
            {
               pt[i] = new System.Drawing.Point(toInt(coll[i].X), toInt(coll[i].Y));
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point Array", 110213, ex);
         }
         return pt;
      }

      public static Point3dCollection asPoint3dCollection(Point2dCollection coll)
      {
         Point3dCollection newColl = new Point3dCollection();

         try
         {
            // Each point goes through asPoint3d, so every result lies at Z = 0 and the input order
            // is kept.
            foreach (Point2d pt in coll) {
               newColl.Add(asPoint3d(pt));
            }
         }
         catch (System.Exception ex)
         {
            xx_Debug.Fail("Error converting to Point3dCollection", 110214, ex);
         }
         return newColl;
      }
   } //class
}
