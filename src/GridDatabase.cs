/*
 * Builds candidate node positions: a GRIDWIDTH by GRIDHEIGHT lattice with points NODEDISTANCE
 * apart.
 */
using System.Collections.Generic;

namespace Project_1
{
    class GridDatabase
    {
        internal List<Point> SpaceMenu { get => spaceMenu; set => spaceMenu = value; }
        
        public void GenerateSpaceMenu()
        {
            for (int i = 0; i < Cons.GRIDWIDTH; i++)
            {
                for (int j = 0; j < Cons.GRIDHEIGHT; j++)
                {
                    Point point = new Point();
                    // With the defaults, i and j run from 0 to 2, which gives coordinates 0, 10
                    // and 20 and nine points.
                    point.XAxis = i*Cons.NODEDISTANCE;
                    point.YAxis = j * Cons.NODEDISTANCE;
                    spaceMenu.Add(point);
                }
            }
           
        }

        
       
        private List<Point> spaceMenu = new List<Point>();

    }
}
