// Stand-in for UnityEngine.Physics (Unity 4 engine): plain headless physics: rigidbody motion, overlap events, ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly bool[,] _ignoreLayers = new bool[32, 32];
		// Collider pairs touching at the end of the last step (Enter fires once per touch).
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
			_ignoreLayers[layer1, layer2] = ignore;
			_ignoreLayers[layer2, layer1] = ignore;
		}

		// ---- Ray casts (as Unity 4: triggers are hit; a ray starting inside a collider does not hit it) ----

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in LiveColliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				RaycastHit h;
				if (RaycastCollider(c, ray, distance, out h) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		// As Unity 4 documents: tests the colliders' bounding boxes, not their exact shapes.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				if (c.bounds.SqrDistance(position) <= radius * radius) result.Add(c);
			}
			return result.ToArray();
		}

		// ---- Frame step, called by Engine.Step after LateUpdate: moves bodies, then sends Enter messages for new contacts ----

		// Runs in steps of at most Unity's fixed 0.02 s, so fast bodies do not skip through thin colliders.
		internal static void Step(float dt)
		{
			if (dt <= 0f) return;
			// Unity runs whole fixed steps of Time.fixedDeltaTime and carries leftover time into
			// the next frame, but here each dt is split into n equal substeps. For example, 0.05 s
			// gives ceil(2.5) = 3 substeps of about 0.0167 s. The 1e-4 keeps 0.04 s at 2 substeps
			// when the float division lands just above 2.
			int n = Math.Max(1, (int)Math.Ceiling(dt / 0.02f - 1e-4f));
			for (int i = 0; i < n; i++) SubStep(dt / n);
		}

		static void SubStep(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb == null || !rb.gameObject.activeInHierarchy) continue;
				if (rb.isKinematic)
				{
					rb._pendingAcceleration = Vector3.zero;
					continue;
				}
				Vector3 acc = rb._pendingAcceleration + (rb.useGravity ? gravity : Vector3.zero);
				rb._pendingAcceleration = Vector3.zero;
				// Velocity changes only through queued acceleration and gravity. Unlike Unity, no
				// drag or angular drag slows a body here, and contacts never change
				// angularVelocity.
				rb.velocity += acc * dt;
				Transform t = rb.transform;
				t.position = t.position + rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 1e-6f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
			}

			List<Collider> cols = LiveColliders();
			Rigidbody[] bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			List<(Collider self, Collider other, bool trigger, Vector3 relVel)> events = new List<(Collider, Collider, bool, Vector3)>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null) continue;
					if (ra == rb) continue;
					if (_ignoreLayers[a.gameObject.layer, b.gameObject.layer]) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
					if (!trigger && !dynA && !dynB) continue;

					Vector3 normal;
					float depth;
					if (!Overlap(a.GetWorldShape(), b.GetWorldShape(), out normal, out depth)) continue;

					touching.Add((a, b));
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					// Only Enter messages are sent, once when a pair starts touching. Unity also
					// sends OnTriggerStay, OnTriggerExit, OnCollisionStay and OnCollisionExit,
					// which never fire here.
					if (!_touching.Contains((a, b)) && !_touching.Contains((b, a)))
					{
						events.Add((a, b, trigger, va - vb));
						events.Add((b, a, trigger, vb - va));
					}
					if (!trigger) Separate(dynA ? ra : null, dynB ? rb : null, normal, depth);
				}
			}
			_touching = touching;

			foreach (var e in events)
			{
				if (e.self == null || e.other == null) continue;
				List<GameObject> targets = new List<GameObject>();
				targets.Add(e.self.gameObject);
				Rigidbody body = e.self.attachedRigidbody;
				if (body != null && body.gameObject != e.self.gameObject) targets.Add(body.gameObject);
				object arg;
				if (e.trigger)
				{
					arg = e.other;
				}
				else
				{
					Collision c = new Collision();
					// Only the other collider is set on this Collision. Unity's Collision also
					// carries contact points and relative velocity.
					c._collider = e.other;
					arg = c;
				}
				foreach (GameObject go in targets)
				{
					if (go != null) go.SendMessage(e.trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Clears the layer matrix, gravity and contacts (Engine.Reset).
		internal static void Reset()
		{
			Array.Clear(_ignoreLayers, 0, _ignoreLayers.Length);
			gravity = new Vector3(0f, -9.81f, 0f);
			_touching = new HashSet<(Collider, Collider)>();
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
			}
			return list;
		}

		// Pushes dynamic bodies apart along normal (from b to a) and stops their approach speed.
		static void Separate(Rigidbody a, Rigidbody b, Vector3 normal, float depth)
		{
			if (a == null && b == null) return;
			// Two dynamic bodies always split the depth evenly, whatever their mass, and only
			// their approach speed is removed. There is no bounce or friction, unlike Unity's
			// solver, which weighs mass and applies physic-material bounciness and friction.
			float share = (a != null && b != null) ? 0.5f : 1f;
			if (a != null)
			{
				a.transform.position = a.transform.position + normal * (depth * share);
				float vn = Vector3.Dot(a.velocity, normal);
				if (vn < 0f) a.velocity -= normal * vn;
			}
			if (b != null)
			{
				b.transform.position = b.transform.position - normal * (depth * share);
				float vn = Vector3.Dot(b.velocity, -normal);
				if (vn < 0f) b.velocity += normal * vn;
			}
		}

		// ---- Shape maths ----

		// True when the shapes overlap; normal points from b towards a (the way to push a out), depth is the overlap.
		static bool Overlap(Collider.WorldShape a, Collider.WorldShape b, out Vector3 normal, out float depth)
		{
			if (!a.isBox && !b.isBox) return CapsuleCapsule(a, b, out normal, out depth);
			if (a.isBox && b.isBox) return BoxBox(a, b, out normal, out depth);
			if (b.isBox) return CapsuleBox(a, b, out normal, out depth);
			bool hit = CapsuleBox(b, a, out normal, out depth);
			normal = -normal;
			return hit;
		}

		static bool CapsuleCapsule(Collider.WorldShape a, Collider.WorldShape b, out Vector3 normal, out float depth)
		{
			Vector3 p, q;
			ClosestSegmentSegment(a.a, a.b, b.a, b.b, out p, out q);
			Vector3 d = p - q;
			float dist = d.magnitude;
			float r = a.radius + b.radius;
			normal = dist > 1e-6f ? d / dist : Vector3.up;
			depth = r - dist;
			return dist < r;
		}

		static bool CapsuleBox(Collider.WorldShape cap, Collider.WorldShape box, out Vector3 normal, out float depth)
		{
			// Distance from the segment to the box is convex along the segment: ternary search.
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40 && (cap.b - cap.a).sqrMagnitude > 1e-12f; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (BoxSqrDistance(box, Vector3.Lerp(cap.a, cap.b, m1)) <= BoxSqrDistance(box, Vector3.Lerp(cap.a, cap.b, m2))) hi = m2;
				else lo = m1;
			}
			Vector3 p = Vector3.Lerp(cap.a, cap.b, (lo + hi) * 0.5f);
			Vector3 q = BoxClosestPoint(box, p);
			Vector3 d = p - q;
			float dist = d.magnitude;
			if (dist > 1e-6f)
			{
				normal = d / dist;
				depth = cap.radius - dist;
				return dist < cap.radius;
			}
			// Centre line inside the box: leave by the nearest face.
			Vector3 local = Quaternion.Inverse(box.rotation) * (p - box.center);
			int axis = 0;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float pen = box.half[i] - Mathf.Abs(local[i]);
				if (pen < best) { best = pen; axis = i; }
			}
			Vector3 dir = Vector3.zero;
			dir[axis] = local[axis] >= 0f ? 1f : -1f;
			normal = box.rotation * dir;
			depth = best + cap.radius;
			return true;
		}

		static bool BoxBox(Collider.WorldShape a, Collider.WorldShape b, out Vector3 normal, out float depth)
		{
			Vector3[] ua = { a.rotation * Vector3.right, a.rotation * Vector3.up, a.rotation * Vector3.forward };
			Vector3[] ub = { b.rotation * Vector3.right, b.rotation * Vector3.up, b.rotation * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(ua);
			axes.AddRange(ub);
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++) axes.Add(Vector3.Cross(ua[i], ub[j]));
			}
			Vector3 between = a.center - b.center;
			normal = Vector3.up;
			depth = float.MaxValue;
			foreach (Vector3 raw in axes)
			{
				if (raw.sqrMagnitude < 1e-8f) continue;
				Vector3 l = raw.normalized;
				float ra = a.half.x * Mathf.Abs(Vector3.Dot(ua[0], l)) + a.half.y * Mathf.Abs(Vector3.Dot(ua[1], l)) + a.half.z * Mathf.Abs(Vector3.Dot(ua[2], l));
				float rb = b.half.x * Mathf.Abs(Vector3.Dot(ub[0], l)) + b.half.y * Mathf.Abs(Vector3.Dot(ub[1], l)) + b.half.z * Mathf.Abs(Vector3.Dot(ub[2], l));
				float s = Vector3.Dot(between, l);
				float overlap = ra + rb - Mathf.Abs(s);
				if (overlap <= 0f) return false;
				if (overlap < depth)
				{
					depth = overlap;
					normal = s >= 0f ? l : -l;
				}
			}
			return true;
		}

		static Vector3 BoxClosestPoint(Collider.WorldShape box, Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(box.rotation) * (p - box.center);
			local = Vector3.Max(-box.half, Vector3.Min(box.half, local));
			return box.center + box.rotation * local;
		}

		static float BoxSqrDistance(Collider.WorldShape box, Vector3 p) { return (BoxClosestPoint(box, p) - p).sqrMagnitude; }

		static Vector3 ClosestPointOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		// Closest points p (on p1-q1) and q (on p2-q2) of two segments.
		static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
			float s, t;
			if (a < 1e-12f && e < 1e-12f)
			{
				s = t = 0f;
			}
			else if (a < 1e-12f)
			{
				s = 0f;
				t = Mathf.Clamp01(f / e);
			}
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f)
				{
					t = 0f;
					s = Mathf.Clamp01(-c / a);
				}
				else
				{
					float b = Vector3.Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Collider.WorldShape s = c.GetWorldShape();
			float t;
			Vector3 normal;
			bool ok = s.isBox ? RayBox(s, ray, out t, out normal) : RayCapsule(s, ray, out t, out normal);
			if (!ok || t > maxDistance) return false;
			hit._collider = c;
			hit.distance = t;
			hit.point = ray.GetPoint(t);
			hit.normal = normal;
			return true;
		}

		static bool RayBox(Collider.WorldShape box, Ray ray, out float tHit, out Vector3 normal)
		{
			tHit = 0f;
			normal = Vector3.zero;
			Quaternion inv = Quaternion.Inverse(box.rotation);
			Vector3 o = inv * (ray.origin - box.center);
			Vector3 d = inv * ray.direction;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int nearAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (Mathf.Abs(o[i]) > box.half[i]) return false;
					continue;
				}
				float t1 = (-box.half[i] - o[i]) / d[i], t2 = (box.half[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tNear) { tNear = t1; nearAxis = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar || tFar < 0f) return false;
			}
			if (nearAxis < 0 || tNear < 0f) return false;
			Vector3 n = Vector3.zero;
			n[nearAxis] = d[nearAxis] > 0f ? -1f : 1f;
			tHit = tNear;
			normal = box.rotation * n;
			return true;
		}

		static bool RayCapsule(Collider.WorldShape cap, Ray ray, out float tHit, out Vector3 normal)
		{
			tHit = 0f;
			normal = Vector3.zero;
			Vector3 o = ray.origin, d = ray.direction;
			if ((ClosestPointOnSegment(cap.a, cap.b, o) - o).sqrMagnitude <= cap.radius * cap.radius) return false;
			float best = float.PositiveInfinity;
			float t;
			if (RaySphere(o, d, cap.a, cap.radius, out t) && t < best) best = t;
			if (RaySphere(o, d, cap.b, cap.radius, out t) && t < best) best = t;
			Vector3 ab = cap.b - cap.a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 axis = ab / len;
				Vector3 m = o - cap.a;
				Vector3 dp = d - axis * Vector3.Dot(d, axis), mp = m - axis * Vector3.Dot(m, axis);
				float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(mp, dp), qc = Vector3.Dot(mp, mp) - cap.radius * cap.radius;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1e-12f && disc >= 0f)
				{
					t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
					float along = Vector3.Dot(m + d * t, axis);
					if (t >= 0f && along >= 0f && along <= len && t < best) best = t;
				}
			}
			if (float.IsPositiveInfinity(best)) return false;
			tHit = best;
			Vector3 p = o + d * best;
			normal = (p - ClosestPointOnSegment(cap.a, cap.b, p)).normalized;
			return true;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 center, float r, out float t)
		{
			t = 0f;
			Vector3 m = o - center;
			float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - r * r;
			if (c > 0f && b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			return t >= 0f;
		}
	}
}
