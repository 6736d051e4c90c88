/*
 * Builds Unity meshes for closed solids arranged around the Y axis from circular paths. A Shaper
 * such as SolidObjectShaper produces a MeshDescription: a list of Folds, each a list of Parts
 * (Band, Edge, Lid, RotationSection). These Parts refer to Paths of CircularCoord points, each
 * given as an angle in degrees, a radius and a normal angle. MeshFactory.CreateMesh walks that
 * description fold by fold and turns each Part into vertices and triangles through a MeshBuilder,
 * which keeps one FoldGeometry per fold. MeshBuilder.Bake then joins all folds into one Mesh,
 * offsetting triangle indices, and adds planar UVs and fixed tangents.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.garlebex.shapes
{    
    /// <summary>
    /// Size values handed to each Shaper's Build; SolidObjectShaper uses thickness for the total
    /// height, centred on y = 0, and edgeThickness as the inset taken up by the edge parts.
    /// </summary>
    public class Dimensions
    {
        public float width;
        public float thickness;
        public float edgeThickness;

        public Dimensions(float width, float thickness, float edgeThickness)
        {
            this.width = width;
            this.thickness = thickness;
            this.edgeThickness = edgeThickness;
        }
    }

    public class MeshBuilder
    {
        /// <summary>
        /// The fold being filled; only EndFold adds it to folds, and Bake reads folds alone, so
        /// geometry still in an open fold is not baked.
        /// </summary>
        FoldGeometry currentFold = null;    // Access through Fold()
        List<FoldGeometry> folds = new List<FoldGeometry>();

        public MeshBuilder()
        {
        }


        // Start new empty fold section
        public FoldGeometry NewFold()
        {
            // Ending first keeps any open fold in folds instead of losing it when the new one
            // replaces it.
            EndFold();
            StartFold();
            return currentFold;
        }


        // Current FoldGeometry to add data to - may not be started yet! Don't use EndFold after this call
        public FoldGeometry Fold()
        {
            // Creates a fold on first use but does not register it; only a later EndFold,
            // StartFold or NewFold moves it into folds.
            if (currentFold == null)
                currentFold = new FoldGeometry();
            return currentFold;
        }

        public void StartFold()
        {
            EndFold();
            currentFold = new FoldGeometry();
        }

        public void EndFold()
        {
            // Does nothing when no fold is open, so repeated calls add neither duplicates nor
            // empty entries.
            if (currentFold != null)
            {
                folds.Add(currentFold);
                currentFold = null;
            }
        }
        

        // --------------
        public int AddVertex(Vector3 v, Vector3 n)
        {
            // The returned index counts from 0 within the current fold; Bake later shifts it by
            // the vertex total of the folds before it.
            return Fold().AddVertex(v, n);
        }

        public void AddTriangle(int a, int b, int c)
        {
            Fold().AddTriangle(a, b, c);
        }

        public void AddQuad(int a, int b, int c, int d)
        {
            Fold().AddQuad(a, b, c, d);
        }


        /// <summary>
        /// Flattens all ended folds into one vertex array, one normal array and one index array,
        /// assigns them to the mesh, then derives UVs and tangents from the result.
        /// </summary>
        public void Bake(Mesh mesh)
        {
            int foldSections = folds.Count;
            int vertexCount = 0;
            int triangleCount = 0;            
            
            // Totals are summed first so that each merged array is allocated once at its final
            // size.
            foreach (FoldGeometry fold in folds)
            {
                vertexCount += fold.vertex.Count;
                triangleCount += fold.triangles.Count;
            }
            
            Vector3[] vertices = new Vector3[vertexCount];
            Vector3[] normals = new Vector3[vertexCount];
            int[] triangles = new int[triangleCount];

            // Merge geometry
            if (foldSections > 1)
            {
                // Running totals of the vertices and indices written by earlier folds; each fold's
                // data is placed after them.
                int vertexOffset = 0;
                int triOffset = 0;

                foreach (FoldGeometry fold in folds)
                {
                    int fsv = fold.vertex.Count, fst = fold.triangles.Count;

                    // Add vertices and normals
                    for (int v = 0; v < fsv; v++)
                    {
                        vertices[v + vertexOffset] = fold.vertex[v];
                        normals[v + vertexOffset] = fold.normals[v];
                    }

                    // Add all triangles
                    for (int t = 0; t < fst; t++)
                    {
                        // Add offset so triangle indices map correctly to their vertex
                        triangles[t + triOffset] = fold.triangles[t] + vertexOffset;
                    }

                    // Example: if the first fold has 4 vertices and 6 indices, the second fold's
                    // vertex 0 lands in slot 4, its indices start at slot 6, and an index value of
                    // 0 becomes 4.
                    vertexOffset += fsv;
                    triOffset += fst;
                }
            }
            else
            {
                // Copy arrays
                vertices = folds[0].vertex.ToArray();
                // With one fold no offset is needed, so its lists are copied straight into new
                // arrays that replace the preallocated ones.
                normals = folds[0].normals.ToArray();
                triangles = folds[0].triangles.ToArray();                
            }

            // Vertices are assigned before triangles because Unity checks triangle indices against
            // the current vertex count when triangles is set.
            mesh.vertices = vertices;
            mesh.normals = normals;
            mesh.triangles = triangles;

            // Bounds must be current here because the UV scale below is read from mesh.bounds.
            mesh.RecalculateBounds();

            // Generate uvs
            float max = Mathf.Max(mesh.bounds.extents.x, mesh.bounds.extents.z);
            // UVs are a top-down projection onto the XZ plane, scaled by the larger horizontal
            // half-extent so the shape fits a square of texture without stretching.
            Vector2[] uvs = new Vector2[vertices.Length];
            Vector4[] tangents = new Vector4[vertices.Length];

            for (int v = 0; v < vertices.Length; v++)
            {
                Vector3 vertex = vertices[v];
                // InverseLerp maps -max..max to 0..1 and clamps. With extents x 2 and z 1, max is
                // 2, so x -2 gives U 0, x 1 gives U 0.75, and z 1 gives V 0.75.
                float U = Mathf.InverseLerp(-max, max, vertex.x);
                float V = Mathf.InverseLerp(-max, max, vertex.z);
                uvs[v] = new Vector2(U, V);

                // Every vertex gets the same tangent along +X with handedness 1, which matches the
                // U direction of the projection.
                Vector4 t = new Vector4(1, 0, 0, 1);
                tangents[v] = t;
            }

            mesh.uv = uvs;
            mesh.tangents = tangents;

            mesh.RecalculateBounds();
        }

        public Mesh Bake()
        {
            Mesh mesh = new Mesh();
            Bake(mesh);
            return mesh;
        }

        /// <summary>
        /// Empties only the list of ended folds; an open currentFold is left in place.
        /// </summary>
        public void Clear()
        {
            folds.Clear();
        }
    }

    /*
     * Describes a polygon mesh object
     */
    public class MeshDescription
    {
        /// <summary>
        /// Folds in the order MeshFactory.CreateMesh builds them.
        /// </summary>
        public List<Fold> folds = new List<Fold>();
        
        public MeshDescription()
        {
        }

        public void Add(Fold fold)
        {
            folds.Add(fold);
        }

        /// <summary>
        /// Each call appends a new empty fold and returns it so parts can be added to it.
        /// </summary>
        public Fold Fold()
        {
            Fold fold = new Fold();
            folds.Add(fold);
            return fold;
        }
    }

    
    /*
     * A single fold section, may consist of multiple parts
     */
    public class Fold
    {
        /// <summary>
        /// Parts are turned into geometry in list order, which also sets the order of their
        /// vertices within the fold.
        /// </summary>
        public List<Part> parts = new List<Part>();

        public Fold()
        {
        }



        public void RotationSection(Path rotation, Path section)
        {
            RotationSection p = new RotationSection();
            p.rotation = rotation;
            p.section = section;
            parts.Add(p);
        }

        /// <summary>
        /// A vertical strip along path from lowY to highY; innerside flips both the normals and the
        /// winding so the strip faces the axis.
        /// </summary>
        public void Band(Path path, float lowY, float highY, bool innerside=false)
        {
            Band p = new Band();
            p.innerside = innerside;
            p.path = path;
            p.lowY = lowY;
            p.highY = highY;
            parts.Add(p);
        }

        /// <summary>
        /// With innerPath null the lid is a fan to the centre at height y; otherwise AddLid
        /// stitches the two paths together. bottomlid turns the face downward.
        /// </summary>
        public void Lid(Path innerPath, Path outerPath, float y, bool bottomlid = false)
        {
            Lid p = new Lid();
            p.bottomside = bottomlid;
            p.y = y;
            p.outerPath = outerPath;
            p.innerPath = innerPath; // The alignment of the paths is not tested, so make sure they align!
            parts.Add(p);
        }

        /// <summary>
        /// angle, in degrees, is added to every profile angle, which rotates the profile around the
        /// path point.
        /// </summary>
        public void Edge(Path path, Path profile, float y, float angle)
        {
            Edge p = new Edge();
            p.path = path;
            p.y = y;
            p.profile = profile;
            p.angle = angle;
            parts.Add(p);
        }

        // Semantic helper for angle
        public void Edge(Path path, Path profile, float y, bool innerside, bool bottomside)
        {
            Edge p = new Edge();
            p.path = path;
            p.y = y;
            p.profile = profile;
            // Top outside maps to 0, top inside to 90, bottom inside to 180 and bottom outside to
            // 270; exactly one of these assignments applies.
            if (innerside && !bottomside) p.angle = 90;
            if (innerside && bottomside) p.angle = 180;
            if (!innerside && bottomside) p.angle = 270;
            if (!innerside && !bottomside) p.angle = 0;
            parts.Add(p);
        }
    }


    // --------------

    public class MeshFactory
    {
        /// <summary>
        /// Degrees times this give radians: 180 times it gives PI.
        /// </summary>
        public const float DEG_TO_RAD = Mathf.PI / 180f;
        public const float SQRT_2 = 1.4142135f;        
        public const float PI = Mathf.PI;

        /// <summary>
        /// Quality and dimensions are passed to the Shaper on every CreateMeshDescription call, so
        /// changing them affects only meshes built later.
        /// </summary>
        MeshQuality meshQuality;
        Dimensions dimensions;


        public MeshFactory()
        {
            // Defaults: medium quality, width 1, thickness 0.5 and edge thickness 0.01.
            meshQuality = MeshQuality.MQ_MEDIUM;
            dimensions = new Dimensions(1, 0.5f, 0.01f);
        }

        public MeshFactory(Dimensions dimensions, MeshQuality quality)
        {
            this.dimensions = dimensions;
            this.meshQuality = quality;
        }

        public void SetQuality(int level)
        {
            // Valid levels index MQ_LEVEL, which holds six entries, from MQ_VERYLOW at 0 to
            // MQ_VERYHIGH at 5.
            if (level < 0 || level > 5)
                throw new System.ArgumentException("Quality level must be within 0..5");
            meshQuality = MeshQuality.MQ_LEVEL[level];
        }

        public void SetQuality(MeshQuality quality)
        {
            meshQuality = quality;
        }


        public MeshDescription CreateMeshDescription(Shaper shaper)
        {
            return shaper.Build(meshQuality, dimensions);
        }

        public Mesh CreateMesh(Shaper shaper)
        {
            MeshDescription meshData = CreateMeshDescription(shaper);
            MeshBuilder mb = new MeshBuilder();

            // Each description fold becomes one builder fold, bracketed by StartFold and EndFold
            // so its vertex indices start again at 0.
            foreach (Fold fold in meshData.folds)
            {
                mb.StartFold();

                foreach (Part part in fold.parts)
                {
                    // Parts are dispatched by runtime type; a Part of any other subclass adds no
                    // geometry.
                    if (part is Edge)
                        AddEdge(mb, part as Edge);
                    else if (part is Band)
                        AddBand(mb, part as Band);
                    else if (part is Lid)
                        AddLid(mb, part as Lid);
                    else if (part is RotationSection)
                        AddRotationSection(mb, part as RotationSection);
                }

                // Closing the fold here is what puts it into the list that Bake reads.
                mb.EndFold();
            }

            // Create Unity mesh
            Mesh mesh = mb.Bake();
            mb.Clear();

            return mesh;
        }

        // Terms:
        // Cicularpoint - the vertex on the chosen circumference
        // Vertex - the actual point in 3D space to be added

        // Add from inner direction outwards, loop around the circle vertex.
        // normal points outwards from circle (0,1,0)x dir(circlePoint), profile (Y,0,0)
        public void AddEdge(MeshBuilder mb, Edge edge)
        {
            
            // Builds a grid of vertices, a ring of profile points swept along the path, then quads
            // between neighbouring grid points.
            List<CircularCoord> circle = edge.path.points;
            List<CircularCoord> annulus = edge.profile.points;

            int circlePoints = circle.Count;
            int anulusPoints = annulus.Count;
            // Grid layout: the vertex for path point i and profile point j is stored at i *
            // anulusPoints + j.
            int[] vertexIndex = new int[circlePoints * anulusPoints]; // Save only indexes created for each vertex. 

            int index = 0;
            for (int circlePoint = 0; circlePoint < circlePoints; circlePoint++)
            {
                CircularCoord circleCoord = circle[circlePoint];
                float angle = circleCoord.angle * DEG_TO_RAD;
                                
                // Unit horizontal direction of the path point; circleVec places that point at its
                // radius and at height edge.y.
                Vector3 dirXZ = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
                Vector3 circleVec = new Vector3(dirXZ.x * circleCoord.radius, edge.y, dirXZ.z * circleCoord.radius);
                
                float normalAngle = circleCoord.normal * DEG_TO_RAD;
                // Normals use their own angle per point, so a path point's normal need not match
                // its radial direction.
                Vector3 circleNormal = new Vector3(Mathf.Cos(normalAngle), 0, Mathf.Sin(normalAngle));
                
                for (int annuluspoint = 0; annuluspoint < anulusPoints; annuluspoint++)
                {
                    CircularCoord annulusCoord = annulus[annuluspoint];
                        
                    // A profile angle of 0 points radially outward, 90 points up, 180 inward and
                    // 270 down; edge.angle rotates the whole profile by that amount.
                    float annulusAngle = (annulusCoord.angle + edge.angle) * DEG_TO_RAD;
                    float normalAnnulusAngle = (annulusCoord.normal + edge.angle) * DEG_TO_RAD;

                    float c = Mathf.Cos(annulusAngle);
                    Vector3 ringVec = new Vector3(dirXZ.x * c, Mathf.Sin(annulusAngle), dirXZ.z * c);
                    ringVec.Normalize();
                    
                    // The vertex is moved from the path point along that direction by the profile
                    // point's radius.
                    Vector3 vertex = circleVec + (ringVec * annulusCoord.radius);

                    c = Mathf.Cos(normalAnnulusAngle);
                    // The normal is built the same way from the normal angles, so a profile normal
                    // of 90 with edge.angle 0 gives (0, 1, 0).
                    Vector3 normal = new Vector3(circleNormal.x * c, Mathf.Sin(normalAnnulusAngle), circleNormal.z * c);
                    normal.Normalize();

                    vertexIndex[index++] = mb.AddVertex(vertex, normal);                    
                }                    
            }

            // An open path has one segment fewer than it has points. For example, 4 closed path
            // points and 3 open profile points give ct 4 and pt 2, which means 8 quads or 16
            // triangles.
            int ct = circlePoints + (edge.path.closedCircuit ? 0 : -1);
            int pt = anulusPoints + (edge.profile.closedCircuit ? 0 : -1);

            for (int circlePoint = 0; circlePoint < ct; circlePoint++)
            {
                // The modulo matters only on closed paths, where the last segment joins back to
                // point 0.
                int nextCircleIndex = (circlePoint + 1) % circlePoints;

                for (int anuluspoint = 0; anuluspoint < pt; anuluspoint++)
                {
                    int nextAnnulusIndex = (anuluspoint + 1) % anulusPoints;

                    // Corners of one grid cell: here and heretoo lie on the same path point, there
                    // and thereandbeyond on the next. AddQuad emits triangles (here, heretoo,
                    // there) and (there, heretoo, thereandbeyond).
                    int here = vertexIndex[circlePoint * anulusPoints + anuluspoint];
                    int there = vertexIndex[nextCircleIndex * anulusPoints + anuluspoint];
                    int heretoo = vertexIndex[circlePoint * anulusPoints + nextAnnulusIndex];
                    int thereandbeyond = vertexIndex[nextCircleIndex * anulusPoints + nextAnnulusIndex];

                    /**
                     *  there, there+1
                     *  here, here+1
                     */
                    
                    // Triangles
                    mb.AddQuad(here, heretoo, there, thereandbeyond);
                }
            }
        }

        /// <summary>
        /// Same sweep as AddEdge, but the rotation path sits at y = 0 and the section's angles are
        /// used with no added offset.
        /// </summary>
        public void AddRotationSection(MeshBuilder mb, RotationSection rs)
        {
            // Logs both paths on every call.
            Debug.Log("RotationSection.Section = " + rs.section);
            Debug.Log("RotationSection.Rotation = " + rs.rotation);
            List<CircularCoord> circle = rs.rotation.points;
            List<CircularCoord> annulus = rs.section.points;

            int circlePoints = circle.Count;
            int anulusPoints = annulus.Count;
            int[] vertexIndex = new int[circlePoints * anulusPoints]; // Save only indexes created for each vertex. 

            int index = 0;
            for (int circlePoint = 0; circlePoint < circlePoints; circlePoint++)
            {
                CircularCoord circleCoord = circle[circlePoint];
                float angle = circleCoord.angle * DEG_TO_RAD;

                Vector3 dirXZ = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
                Vector3 circleVec = new Vector3(dirXZ.x * circleCoord.radius, 0, dirXZ.z * circleCoord.radius);

                float normalAngle = circleCoord.normal * DEG_TO_RAD;
                Vector3 circleNormal = new Vector3(Mathf.Cos(normalAngle), 0, Mathf.Sin(normalAngle));

                for (int annuluspoint = 0; annuluspoint < anulusPoints; annuluspoint++)
                {

                    CircularCoord annulusCoord = annulus[annuluspoint];

                    float annulusAngle = annulusCoord.angle * DEG_TO_RAD;
                    float normalAnnulusAngle = annulusCoord.normal * DEG_TO_RAD;

                    float c = Mathf.Cos(annulusAngle);
                    Vector3 ringVec = new Vector3(dirXZ.x * c, Mathf.Sin(annulusAngle), dirXZ.z * c);
                    ringVec.Normalize();

                    Vector3 vertex = circleVec + (ringVec * annulusCoord.radius);

                    c = Mathf.Cos(normalAnnulusAngle);
                    Vector3 normal = new Vector3(circleNormal.x * c, Mathf.Sin(normalAnnulusAngle), circleNormal.z * c);
                    normal.Normalize();

                    vertexIndex[index++] = mb.AddVertex(vertex, normal);
                }
            }

            int ct = circlePoints + (rs.rotation.closedCircuit ? 0 : -1);
            int pt = anulusPoints + (rs.section.closedCircuit ? 0 : -1);

            for (int circlePoint = 0; circlePoint < ct; circlePoint++)
            {
                int nextCircleIndex = (circlePoint + 1) % circlePoints;

                for (int anuluspoint = 0; anuluspoint < pt; anuluspoint++)
                {
                    int nextAnnulusIndex = (anuluspoint + 1) % anulusPoints;

                    int here = vertexIndex[circlePoint * anulusPoints + anuluspoint];
                    int there = vertexIndex[nextCircleIndex * anulusPoints + anuluspoint];
                    int heretoo = vertexIndex[circlePoint * anulusPoints + nextAnnulusIndex];
                    int thereandbeyond = vertexIndex[nextCircleIndex * anulusPoints + nextAnnulusIndex];

                    /**
                     *  there, there+1
                     *  here, here+1
                     */

                    // Triangles
                    mb.AddQuad(here, heretoo, there, thereandbeyond);
                }
            }
        }

        /// <summary>
        /// Builds a vertical wall along band.path with two vertices per path point, bottom first,
        /// then top.
        /// </summary>
        public void AddBand(MeshBuilder mb, Band band)
        {
            Path circle = band.path;
            List<CircularCoord> cp = circle.points;
            int circlePoints = cp.Count;

            // Save only indexes created for each vertex.
            int[] vertexIndex = new int[circlePoints * 2];

            int index = 0;

            // A value of -1 turns the normals toward the axis for inner walls.
            float outside = band.innerside ? -1 : 1;

            foreach (CircularCoord coord in cp) {
                float angle = coord.angle * DEG_TO_RAD;
                float normal = coord.normal * DEG_TO_RAD;

                float x = (Mathf.Cos(angle) * coord.radius);
                float z = (Mathf.Sin(angle) * coord.radius);

                Vector3 vtop = new Vector3(x, band.highY, z);
                Vector3 vbottom = new Vector3(x, band.lowY, z);

                // The normal is horizontal and follows coord.normal, not the position angle.
                Vector3 norm = new Vector3(Mathf.Cos(normal) * outside, 0, Mathf.Sin(normal) * outside);
                
                // Bottom vertices land in even slots and top vertices in odd slots of vertexIndex,
                // which the index arithmetic below relies on.
                vertexIndex[index++] = mb.AddVertex(vbottom, norm);
                vertexIndex[index++] = mb.AddVertex(vtop, norm);
            }

            int pt = circlePoints + (circle.closedCircuit ? 0 : -1);
            for (int circlePoint = 0; circlePoint < pt; circlePoint++)
            {
                int nextCircleIndex = (circlePoint + 1) % circlePoints;
                int here = vertexIndex[circlePoint * 2 + 1];
                int there = vertexIndex[nextCircleIndex * 2 + 1];
                int heretoo = vertexIndex[circlePoint * 2];
                int thereandbeyond = vertexIndex[nextCircleIndex * 2];

                // Swapping there and heretoo reverses the winding, so an inner wall faces the same
                // way as its flipped normals.
                if (band.innerside)
                    mb.AddQuad(here, heretoo, there, thereandbeyond);
                else
                    mb.AddQuad(here, there, heretoo, thereandbeyond);
            }
        }

        /// <summary>
        /// Builds a flat face at height lid.y, either as a fan to the centre or as a strip between
        /// an inner and an outer path.
        /// </summary>
        private void AddLid(MeshBuilder mb, Lid lid)
        {
            Path path = lid.outerPath;
            List<CircularCoord> circle = path.points;

            int points = circle.Count;
            int[] vertexIndex = new int[points + 1];

            // Add normal opposite to bottomside (lighting is flipped)
            Vector3 normal = lid.bottomside ? -Vector3.up : Vector3.up;

            // Fan case: the outer points plus one centre vertex.
            if (lid.innerPath == null)
            {
                int index = 0;
                foreach (CircularCoord coord in circle)
                {
                    float angle = coord.angle * DEG_TO_RAD;
                    Vector3 vertex = new Vector3(Mathf.Cos(angle) * coord.radius, lid.y, Mathf.Sin(angle) * coord.radius);
                    vertexIndex[index++] = mb.AddVertex(vertex, normal);
                }
                
                // Center
                int center = mb.AddVertex(new Vector3(0, lid.y, 0), normal);

                // Add from outermost loop around the circle
                for (int i = 0; i < points; i++)
                {
                    // The wrap to point 0 is applied whatever outerPath.closedCircuit says, so a
                    // fan lid is always closed.
                    int nextIndex = (i + 1) % points;

                    int outerloop = vertexIndex[i];
                    int centerloop = center;
                    int nextouterloop = vertexIndex[nextIndex];

                    // Add around opposite, determines which way the light bounces off
                    if (lid.bottomside)
                        mb.AddTriangle(outerloop, nextouterloop, centerloop);
                    else
                        mb.AddTriangle(outerloop, centerloop, nextouterloop);
                }
            } else
            {
                // Uses two rows of circular points as a basis for the coordinates
                // and runs alike "merge" (mergesort). 

                List<CircularCoord> outerCircle = lid.outerPath.points;
                // Strip case: both paths are placed at lid.y and then stitched together with a
                // merge-like walk; the two paths are expected to run in the same angular
                // direction.
                List<CircularCoord> innerCircle = lid.innerPath.points;

                int ipoints = innerCircle.Count;
                int opoints = outerCircle.Count;

                int[] vertexIndexInner = new int[ipoints];
                int[] vertexIndexOuter = new int[opoints];

                int index = 0;
                foreach (CircularCoord coord in innerCircle)
                {
                    float angle = coord.angle * DEG_TO_RAD;
                    Vector3 vertex = new Vector3(Mathf.Cos(angle) * coord.radius, lid.y, Mathf.Sin(angle) * coord.radius);
                    vertexIndexInner[index++] = mb.AddVertex(vertex, normal);
                }
                index = 0;
                foreach (CircularCoord coord in outerCircle)
                {
                    float angle = coord.angle * DEG_TO_RAD;
                    Vector3 vertex = new Vector3(Mathf.Cos(angle) * coord.radius, lid.y, Mathf.Sin(angle) * coord.radius);
                    vertexIndexOuter[index++] = mb.AddVertex(vertex, normal);
                }

                // Add from outermost loop around the circle

                int ix0 = 0;    // inner
                int ox0 = 0;    // outer
                
                // ix0 and ox0 count segments on each path and may run one lap past the end; the
                // walk stops once either one exceeds its point count.
                while (ix0 <= ipoints && ox0 <= opoints)
                {
                    int ix = ix0 % ipoints;
                    int ox = ox0 % opoints;
                    // ixl and oxl are the number of completed laps, used to keep angles increasing
                    // across the wrap.
                    int ixl = ix0 / ipoints;
                    int oxl = ox0 / opoints;

                    int ix1 = (ix0 + 1) % ipoints;
                    int ox1 = (ox0 + 1) % opoints;
                    int ix1l = (ix0 + 1) / ipoints;
                    int ox1l = (ox0 + 1) / opoints;

                    // Adding 360 per lap unwraps the angle, so point 0 reached again after one lap
                    // reads as 360 instead of 0.
                    float angleix = innerCircle[ix].angle + ixl * 360;
                    float angleox = outerCircle[ox].angle + oxl * 360;
                    float angleix1 = innerCircle[ix1].angle + ix1l * 360;
                    float angleox1 = outerCircle[ox1].angle + ox1l * 360;
                    
                    // The path whose next segment has the smaller midpoint angle advances. Take
                    // inner angles 0, 180 and outer angles 0, 90, 180, 270. The inner midpoint is
                    // 90 and the outer 45, so an outer triangle is emitted and ox0 becomes 1. Next
                    // the outer midpoint is 135 against 90, so an inner triangle follows.
                    float averageInner = (angleix + angleix1) / 2f;
                    float averageOuter = (angleox + angleox1) / 2f;
                    
                    if (averageInner < averageOuter) {
                        // Use two inner (and flip them to comply with quad triangle order) and one outer
                        int outerloop = vertexIndexInner[ix];
                        // Triangle from inner points ix and ix1 and outer point ox; only the inner
                        // side advances.
                        int nextouter = vertexIndexInner[ix1];
                        int centerloop = vertexIndexOuter[ox];
                        if (!lid.bottomside)
                            mb.AddTriangle(centerloop, outerloop, nextouter);
                        else
                            mb.AddTriangle(centerloop, nextouter, outerloop);
                        
                        ix0++;
                    } else if (averageOuter < averageInner)
                    {   // Use two outer (and flip them to comply with quad triangle order) and one inner                    
                        // Triangle from outer points ox and ox1 and inner point ix; only the outer
                        // side advances.
                        int outerloop = vertexIndexInner[ix];
                        int nextouter = vertexIndexOuter[ox1];
                        int centerloop = vertexIndexOuter[ox];
                        if (!lid.bottomside)
                            mb.AddTriangle(centerloop, outerloop, nextouter);
                        else
                            mb.AddTriangle(centerloop, nextouter, outerloop);

                            ox0++;
                        } else
                        {   // Use two inner (and flip them to comply with quad triangle order) and two outer
                            // Equal midpoints: one quad spans both segments, using outer ox and
                            // ox1 and inner ix and ix1 in the winding chosen by bottomside, and
                            // both walks advance.
                            int outerloop = vertexIndexInner[ix];
                            int nextouter = vertexIndexOuter[ox1];
                            int centerloop = vertexIndexOuter[ox];
                            int nextcenter = vertexIndexInner[ix1];

                            if (!lid.bottomside)
                                mb.AddQuad(centerloop, outerloop, nextouter, nextcenter);
                            else
                                mb.AddQuad(centerloop, nextouter, outerloop, nextcenter);

                        ix0++;
                        ox0++;
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Per-fold buffers: vertex and normals are parallel lists, and triangles holds flat index
    /// triples into them.
    /// </summary>
    public class FoldGeometry
    {
        public List<Vector3> vertex = new List<Vector3>();
        public List<Vector3> normals = new List<Vector3>();
        public List<int> triangles = new List<int>();
        
        public FoldGeometry()
        {
        }

        /// <summary>
        /// Returns the new vertex's index within this fold, which is the count before adding.
        /// </summary>
        public int AddVertex(Vector3 v, Vector3 n)
        {
            int i = vertex.Count;
            vertex.Add(v);
            normals.Add(n);
            return i;
        }

        public void AddTriangle(int a, int b, int c)
        {
            triangles.Add(a);
            triangles.Add(b);
            triangles.Add(c);
        }

        /// <summary>
        /// Splits the quad along b-c into triangles (a, b, c) and (c, b, d), so a and d must be
        /// opposite corners; for example, a quad 0, 1, 2, 3 gives indices 0, 1, 2, 2, 1, 3.
        /// </summary>
        public void AddQuad(int a, int b, int c, int d)
        {
            triangles.Add(a);
            triangles.Add(b);
            triangles.Add(c);

            triangles.Add(c);
            triangles.Add(b);
            triangles.Add(d);
        }
    }

    /// <summary>
    /// One piece of a fold; MeshFactory.CreateMesh builds each kind by its type.
    /// </summary>
    public abstract class Part
    {
    }

    /// <summary>
    /// A section path swept around a rotation path centred at y = 0; see AddRotationSection.
    /// </summary>
    public class RotationSection : Part
    {
        public Path section;
        public Path rotation;

        public RotationSection()
        {
        }
    }

    /// <summary>
    /// A wall between lowY and highY along path; innerside marks walls that face the axis.
    /// </summary>
    public class Band : Part
    {
        public Path path;
        public float lowY;
        public float highY;
        public bool innerside;

        public Band()
        {
        }
    }

    /// <summary>
    /// A profile swept along path at height y; angle, in degrees, rotates the profile.
    /// </summary>
    public class Edge : Part
    {
        public Path path;
        public Path profile;
        public float y;
        public float angle;

        public Edge()
        {
        }
    }

    /// <summary>
    /// innerPath null selects a fan lid; bottomside turns it downward.
    /// </summary>
    public class Lid : Part
    {
        public Path innerPath;
        public Path outerPath;
        public float y;
        public bool bottomside;

        public Lid()
        {
        }
    }

    /*
     * Defines options
     */
    public class MeshQuality
    {
        /// <summary>
        /// Each level pairs an edgeQuality with a circularQuality; of the two, only edgeQuality is
        /// read in this code, through HasEdge.
        /// </summary>
        public static MeshQuality MQ_VERYLOW = new MeshQuality(0, 14);
        public static MeshQuality MQ_LOW = new MeshQuality(2, 18);
        public static MeshQuality MQ_MEDIUM = new MeshQuality(4, 22);
        public static MeshQuality MQ_MEDIUM_HIGH = new MeshQuality(5, 26);
        public static MeshQuality MQ_HIGH = new MeshQuality(6, 30);
        public static MeshQuality MQ_VERYHIGH = new MeshQuality(7, 34);

        /// <summary>
        /// The order matches SetQuality(int): index 0 is MQ_VERYLOW and index 5 is MQ_VERYHIGH.
        /// </summary>
        public static MeshQuality[] MQ_LEVEL = new MeshQuality[] { MQ_VERYLOW, MQ_LOW, MQ_MEDIUM, MQ_MEDIUM_HIGH, MQ_HIGH, MQ_VERYHIGH };
        

        public int edgeQuality, circularQuality;

        public MeshQuality(int edgeQuality, int circularQuality)
        {
            this.edgeQuality = edgeQuality;
            this.circularQuality = circularQuality;
        }

        /// <summary>
        /// True for every predefined level except MQ_VERYLOW, whose edgeQuality is 0.
        /// </summary>
        public bool HasEdge()
        {
            return edgeQuality >= 2;
        }
    }

    /*
     * Creates a shape
     */
    public class SolidObjectShaper : Shaper
    {
        /// <summary>
        /// The circle shaper supplies the outline path, and the edge shaper supplies the profile
        /// swept along it.
        /// </summary>
        protected PathShaper circleShaper;
        protected PathShaper edgeProfileShaper;
        
        public SolidObjectShaper(PathShaper outerCircle, PathShaper edgeProfileShaper) {
            circleShaper = outerCircle;
            this.edgeProfileShaper = edgeProfileShaper;
        }
        
        /// <summary>
        /// Builds one fold: for each outline section a wall plus, when edged, a top and a bottom
        /// edge; then a fan lid on top and one underneath.
        /// </summary>
        public virtual MeshDescription Build(MeshQuality quality, Dimensions dimensions)
        {
            MeshDescription mesh = new MeshDescription();
        
             // Calculate edge parameters
            Path profile = this.edgeProfileShaper.Build(quality, dimensions);
            // Edges are used only when the quality allows them and the profile has at least two
            // points, enough for one segment.
            bool edged = quality.HasEdge() && profile.points.Count > 1;
            float edgeWidth = edged ? dimensions.edgeThickness : 0;
        
            CircularCoord inner = profile.First();
            CircularCoord outer = profile.Last();
        
            // Without edges the wall and both lids sit at plus and minus half the thickness; with
            // thickness 0.5 that is 0.25 and -0.25.
            float upperLevel = dimensions.thickness / 2;
            float lowerLevel = -dimensions.thickness / 2;
            float edgeUpperLevel = dimensions.thickness / 2;
            float edgeLowerLevel = -dimensions.thickness / 2;
        
            if (edged)
            {
                // Edges pull the lids and wall ends toward the middle. With thickness 0.5,
                // edgeThickness 0.01 and outer.Y() 0, upperLevel becomes 0.24 and lowerLevel
                // -0.24; the edge levels use inner.Y() in the same way.
                upperLevel -= edgeWidth - outer.Y();
                lowerLevel += edgeWidth - outer.Y();
                edgeUpperLevel -= edgeWidth - inner.Y();
                edgeLowerLevel += edgeWidth - inner.Y();
            }
        
            // Create fold
            Fold fold = mesh.Fold();
        
            // Create circle, 2 concentric circles actually
            Path circle = circleShaper.Build(quality, dimensions);
            
            Path outerCircle = circle;
            // When edged, the inner circle is the outline adjusted by the first profile point's X;
            // edges and lids follow it, while the wall follows the unadjusted outline.
            Path inner_circle = circle.RangeAdjusted(edged ? -inner.X() : 0f, 1f);
            
            // Convert paths to paths of single section each, note x2 as inner_circle differ
            Path[] outerPaths = outerCircle.Split();
            // innerPaths is read with the same index as outerPaths, so splitting must give it at
            // least as many sections.
            Path[] innerPaths = inner_circle.Split();
            
            for (int i = 0; i < outerPaths.Length; i++)
            {
                Path opath = outerPaths[i];
                Path ipath = innerPaths[i];
                    
                fold.Band(opath, edgeLowerLevel, edgeUpperLevel);
                
                if (edged) {
                    // The top edge uses angle 0 and the bottom edge angle 270, both placed on the
                    // inner circle at the wall's end levels.
                    fold.Edge(ipath, profile, edgeUpperLevel, false, false);
                    fold.Edge(ipath, profile, edgeLowerLevel, false, true);
                }
            }
            
            // Both lids are fans (no inner path) over the inner circle; the second is marked as a
            // bottom lid so it faces down.
            fold.Lid(null, inner_circle, upperLevel);
            fold.Lid(null, inner_circle, lowerLevel, true);
            
            return mesh;
        }
    }
}
