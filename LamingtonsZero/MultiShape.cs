/*
 * A render node that groups child shapes, sets itself as their parent, and forwards update, draw
 * and destroy to them in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Render;
using ObdaRix.View;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    class MultiShape : RenderNode
    {
        private List<Shape> shapes = new List<Shape>();
        public int NumShapes { get { return shapes.Count; } }

        public MultiShape()
        {
        }

        public override void OnReset()
        {
            // Only empties the list; unlike OnDestroy, it neither destroys nor unparents the
            // shapes.
            shapes.Clear();
        }

        public override void OnDestroy()
        {
            foreach (Shape shape in shapes)
            {
                shape.Destroy();
            }
        }

        public void AddShape(Shape shape)
        {
            // Duplicates are ignored, so this node updates and draws each shape at most once per
            // frame.
            if (!shapes.Contains(shape))
            {
                shapes.Add(shape);
                shape.Parent = this;
            }
        }

        public void AddShape(Shape shape, int index)
        {
            // An index equal to Count appends.
            if (!shapes.Contains(shape) && index <= shapes.Count)
            {
                // An index above Count is ignored; a negative index reaches Insert, which throws
                // ArgumentOutOfRangeException.
                shapes.Insert(index, shape);
                shape.Parent = this;
            }
        }

        public void RemoveShape(Shape shape)
        {
            shapes.Remove(shape);
            // Parent is cleared even when the shape was not in the list.
            shape.Parent = null;
        }

        public override void Update()
        {
            base.Update();
            foreach (Shape shape in shapes)
            {
                shape.Update();
            }
        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);
            // Children draw after the node's own base draw and in list order, so later shapes are
            // drawn after earlier ones.
            foreach (Shape shape in shapes)
            {
                shape.Draw(camera);
            }
        }
    }
}
