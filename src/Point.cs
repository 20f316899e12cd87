/*
 * Integer 2-D grid coordinate; the parameterless constructor gives the origin (0, 0).
 */
namespace Project_1
{
    class Point
    {
       
        int xAxis;
        int yAxis;

        public int XAxis { get => xAxis; set => xAxis = value; }
        public int YAxis { get => yAxis; set => yAxis = value; }

        public Point()
        {
            this.xAxis = 0;
            this.yAxis = 0;
        }
        public Point(int xAxis, int yAxis)
        {
            this.xAxis = xAxis;
            this.yAxis = yAxis;
        }
    }
}
